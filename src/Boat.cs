/*
 * Each frame, box-casts the boat's collider a short way upward; once that cast hits a
 * Player-tagged object, the body's constraints are set to rotation only.
 */
using UnityEngine;

public class Boat : MonoBehaviour
{
    Rigidbody2D rigidBody2D;
    BoxCollider2D boxCollider2D;

    void Start()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        LayerMask linecast = ~((1 << 2) + (1 << 9));
        RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0.0f, Vector2.up, 0.1f, linecast);
        if (raycastHit2D && raycastHit2D.collider.gameObject.tag == "Player") {
            // Assigning FreezeRotation replaces every earlier constraint flag, so any position
            // freeze set in the scene is lifted from then on.
            rigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        }
    }
}
