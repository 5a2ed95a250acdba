/*
 * A pickup that restores full health. Trigger callbacks track whether the Player is inside.
 * Pressing q while alive sets hp to hpMax, plays a sound and deactivates the kit.
 */
using UnityEngine;

public class FirstAidKit : MonoBehaviour
{
    AudioSource audioSource;

    GameObject player;

    bool isPlayer;

    public AudioClip audioClip;

    void Start()
    {
        player = GameObject.Find("Player");
        // The clip plays on the player's AudioSource, so it keeps sounding after this object is
        // deactivated.
        audioSource = player.GetComponent<AudioSource>();
    }

    void Update()
    {
        // The hp > 0 check keeps a dead player from using the kit.
        if (isPlayer == true && player.GetComponent<HPController>().hp > 0 && Input.GetKeyDown("q")) {
            player.GetComponent<HPController>().hp = player.GetComponent<HPController>().hpMax;
            audioSource.PlayOneShot(audioClip);
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = false;
        }
    }
}
