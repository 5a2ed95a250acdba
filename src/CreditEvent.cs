/*
 * Forwards fade requests to ColorScreenController and loads the menu scene that matches the active
 * credit scene asynchronously; any other active scene name loads nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditEvent : MonoBehaviour
{
    public void FadeOut()
    {
        ColorScreenController.FadeOut();
    }

    public void FadeIn()
    {
        ColorScreenController.FadeIn();
    }

    public void LoadScene()
    {
        if (SceneManager.GetActiveScene().name == "Credit Demo")
            SceneManager.LoadSceneAsync("Menu Demo");
        else if (SceneManager.GetActiveScene().name == "Credit")
            SceneManager.LoadSceneAsync("Menu");
    }
}
