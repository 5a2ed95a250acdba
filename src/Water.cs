/*
 * Plays a splash when a Player, Enemy or Object enters the water, and damages Players and Enemies
 * the way Trap does, copying cg to the player's CG component. The splash stays silent until one
 * second after Start, so anything entering during that first second makes no sound.
 */
using System.Collections;
using UnityEngine;

public class Water : MonoBehaviour
{
    private AudioSource audioSource;
    private bool canPlayAudio;

    public AudioClip water;
    public int damage;
    public int cg;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(IEnumeratorPlayAudio());
    }

    IEnumerator IEnumeratorPlayAudio()
    {
        yield return new WaitForSeconds(1);
        canPlayAudio = true;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Object")
        {
            if (canPlayAudio)
            {
                audioSource.PlayOneShot(water);
            }
        }

        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<HPController>().hp -= damage;
            collision.gameObject.GetComponent<CG>().cg = cg;
        }

        if (collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<HPController>().hp -= damage;
        }
    }
}
