/*
 * Plays this ladder's climbing sound while the player overlaps its trigger, is off the ground and
 * is climbing. The clip restarts only after it has stopped, and the trigger callbacks keep the
 * overlap flag.
 */
using UnityEngine;

public class Ladder : MonoBehaviour
{
    private AudioSource audioSource;
    private bool isPlayer;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        isPlayer = false;
    }

    void Update()
    {
        // The player is looked up by name every frame, so a scene object named Player with a
        // PlayerController must exist.
        if (isPlayer && !GameObject.Find("Player").GetComponent<PlayerController>().isGround && 
            GameObject.Find("Player").GetComponent<PlayerController>().isClimb && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer = true;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer = false;
        }
    }
}
