/*
 * Pushes whatever rests on a belt. At start it turns the belt's z rotation into a unit direction
 * and scales it by speed. On every collision enter and stay it writes that velocity to a Player's
 * or Enemy's External component, or directly onto the Rigidbody2D of a Conveyor Belt Object or
 * Object. On exit it sets that velocity to zero.
 */
using UnityEngine;

public class ConveyorBelt : MonoBehaviour
{
    Vector2 direction;
    Vector2 velocity;

    Animator animator;

    public float speed;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
        // The animation uses the absolute speed, so a negative speed still animates; the flip
        // below handles the reversed look.
        animator.speed = Mathf.Abs(speed);
        // Example: a belt at 30 degrees with speed 2 gives direction (0.87, 0.5) and velocity
        // (1.73, 1); speed -2 gives (-1.73, -1).
        direction = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
        velocity = direction * speed;
        if (speed < 0) {
            // The tilt is negated, as the 180 yaw mirrors it, so the belt still shows its slope.
            transform.localRotation = Quaternion.Euler(0, 180, -transform.eulerAngles.z);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy") {
            // Player and Enemy are pushed through External, so they must carry that component,
            // while the other tags need a Rigidbody2D.
            collision.gameObject.GetComponent<External>().velocity = velocity;
        }
        else if (collision.gameObject.tag == "Conveyor Belt Object" || collision.gameObject.tag == "Object") {
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = velocity;
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy") {
            collision.gameObject.GetComponent<External>().velocity = velocity;
        }
        else if (collision.gameObject.tag == "Conveyor Belt Object" || collision.gameObject.tag == "Object") {
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = velocity;
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy") {
            // Exit sets zero rather than removing this belt's share, so an object touching two
            // belts loses all push when it leaves either one.
            collision.gameObject.GetComponent<External>().velocity = Vector2.zero;
        }
        else if (collision.gameObject.tag == "Conveyor Belt Object" || collision.gameObject.tag == "Object") {
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
