/*
 * Fades the background music out or in, as function selects, when the player enters the trigger,
 * then deactivates this object.
 */
using UnityEngine;

public class TriggerBGM : MonoBehaviour
{
    public enum Orientation
    {
        FadeOut,
        FadeIn
    }

    public Orientation function;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (function == Orientation.FadeOut)
            {
                BGMController.FadeOut();
                gameObject.SetActive(false);
            }
            else if (function == Orientation.FadeIn)
            {
                BGMController.FadeIn();
                gameObject.SetActive(false);
            }
        }
    }
}
