/*
 * Resets the time scale and locks the cursor at start, forwards fades to ColorScreenController,
 * and loads the level-one scene that matches the active opening scene; any other scene name loads
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpeningEvent : MonoBehaviour
{
    private void Start()
    {
        Time.timeScale = 1;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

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
        if (SceneManager.GetActiveScene().name == "Opening Demo")
            SceneManager.LoadSceneAsync("Level 1 Demo");
        else if (SceneManager.GetActiveScene().name == "Opening")
        {
            SceneManager.LoadSceneAsync("Level 1");
        }
    }
}
