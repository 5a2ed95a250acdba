/*
 * Makes a moving body carry what rests on it. Each frame it box-casts its own collider one unit
 * upward on a few layers, and in the collision callbacks any contact also found in that cast gets
 * the body's velocity. Player and Enemy receive it through their External component, and objects
 * tagged Object through their Rigidbody2D. When contact ends, the External velocity is zeroed,
 * while an Object keeps the body's current velocity.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    private Rigidbody2D rigidBody2D;
    private BoxCollider2D boxCollider2D;
    private RaycastHit2D[] raycast1 = new RaycastHit2D[0];

    void Start()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        // Bits 0, 8, 9 and 29 select layers by index; only colliders on those layers can count as
        // riders.
        LayerMask layerMask1 = (1 << 0 | 1 << 8 | 1 << 9 | 1 << 29);
        Vector2 point1 = boxCollider2D.bounds.center;

        // Sweeps a box the size of the collider from its own center one unit upward; the collision
        // callbacks read these hits until the next frame replaces them.
        raycast1 = Physics2D.BoxCastAll(point1, boxCollider2D.bounds.size, 0, Vector2.up, 1, layerMask1);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        for (int i = 0; i < raycast1.Length; i++)
        {
            if (collision.gameObject == raycast1[i].collider.gameObject)
            {
                if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy")
                {
                    collision.gameObject.GetComponent<External>().velocity = rigidBody2D.velocity;
                }
                else if (collision.gameObject.tag == "Object")
                {
                    collision.gameObject.GetComponent<Rigidbody2D>().velocity = rigidBody2D.velocity;
                }
            }
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        for (int i = 0; i < raycast1.Length; i++)
        {
            if (collision.gameObject == raycast1[i].collider.gameObject)
            {
                if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy")
                {
                    collision.gameObject.GetComponent<External>().velocity = rigidBody2D.velocity;
                }
                else if (collision.gameObject.tag == "Object")
                {
                    collision.gameObject.GetComponent<Rigidbody2D>().velocity = rigidBody2D.velocity;
                }
            }
        }
    }
    
    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<External>().velocity = Vector2.zero;
        }
        else if (collision.gameObject.tag == "Object")
        {
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = rigidBody2D.velocity;
        }
    }
}
