using UnityEngine;

/// <summary>
/// Plays its looping sound when the player touches it and is inside the upward box cast over the
/// collider.
/// </summary>
public class WaterBox : MonoBehaviour
{
    private AudioSource audioSource;
    private BoxCollider2D boxCollider2D;
    private RaycastHit2D[] raycast1;

    void Start()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        audioSource = GetComponent<AudioSource>();
        // Cast once here too, so a player already touching the box at the first contact counts.
        raycast1 = Physics2D.BoxCastAll(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, 1);
    }

    void Update()
    {
        Vector2 point1 = boxCollider2D.bounds.center;

        // No layer mask, so every layer is hit.
        raycast1 = Physics2D.BoxCastAll(point1, boxCollider2D.bounds.size, 0, Vector2.up, 1);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            for (int i = 0; i < raycast1.Length; i++)
            {
                if (raycast1[i].collider.gameObject == collision.gameObject && !audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            }
        }
    }
}
