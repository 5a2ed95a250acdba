/*
 * Makes a block give way after the player touches it. The first Player collision starts a
 * coroutine that plays a sound and waits three seconds. It then disables every collider on the
 * object and switches the body to Dynamic so it drops. Three seconds later it deactivates the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrokenBlock : MonoBehaviour
{
    AudioSource audioSource;

    Rigidbody2D rigidBody2D;

    GameObject player;
    GameObject boat;

    Coroutine coroutine;

    public AudioClip audioClip;

    void Start()
    {
        player = GameObject.Find("Player");
        boat = GameObject.Find("Boat");
        rigidBody2D = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
    }

    IEnumerator IEnumeratorBrokenBlock()
    {
        audioSource.PlayOneShot(audioClip);
        yield return new WaitForSeconds(3.0f);
        Collider2D[] collider2DList = GetComponents<Collider2D>();
        foreach (Collider2D collider2D in collider2DList) {
            // Colliders go off before the body turns dynamic, so the falling block passes through
            // everything instead of landing on it.
            collider2D.enabled = false;
        }
        rigidBody2D.bodyType = RigidbodyType2D.Dynamic;
        yield return new WaitForSeconds(3.0f);
        gameObject.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // The stored handle is never cleared, so the sequence runs at most once per block.
        if (collision.gameObject.tag == "Player" && coroutine == null) {
            coroutine = StartCoroutine(IEnumeratorBrokenBlock());
        }
    }
}
