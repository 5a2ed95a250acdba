/*
 * Plays the attached AudioSource while an object tagged "Player" is inside this 2D trigger, and
 * stops it when that object leaves. Start caches the source, so it must sit on the same object.
 */
using UnityEngine;

public class Ambience : MonoBehaviour
{
    AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Runs every physics step while the player stays inside, so a non-looping clip that ends is
    /// started again.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
        }
    }
}
