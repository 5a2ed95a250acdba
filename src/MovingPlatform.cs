/*
 * Moves a platform back and forth between its start position and start plus target, pausing
 * duration seconds at each end. Update steers a velocity toward the current end point, FixedUpdate
 * hands it to the Rigidbody2D, and a coroutine swaps the end point after the pause. Each frame a
 * thin box cast above the edge collider finds riders. In the collision callbacks, Player and Enemy
 * get the platform velocity through External and any other tag through its Rigidbody2D. On exit,
 * only Player, Enemy and Object are set back to zero.
 */
using System.Collections;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private EdgeCollider2D edgeCollider2D;
    private RaycastHit2D[] raycast1;
    private Rigidbody2D rigidBody2D;

    private Coroutine coroutineTimer;

    private Vector3[] targetPosition;
    private Vector3 direction;
    private Vector3 velocity;
    private float distance;

    public float duration;
    public float speed;
    public Vector3 target;

    void Start()
    {
        edgeCollider2D = GetComponent<EdgeCollider2D>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        // Empty until the first Update casts, so a contact before it finds no rider.
        raycast1 = new RaycastHit2D[0];

        targetPosition = new Vector3[2];
        targetPosition[0] = transform.position;
        targetPosition[1] = transform.position + target;

        // From here on, target holds the absolute end point rather than the Inspector offset, and
        // the timer compares it against the targetPosition entries.
        target = targetPosition[1];
    }

    void Update()
    {
        LayerMask layerMask1 = (1 << 0 | 1 << 8 | 1 << 9 | 1 << 29);
        // The box starts 0.05 below the collider's center and is 0.1 tall, so it is a thin strip
        // swept one unit upward.
        Vector2 point1 = edgeCollider2D.bounds.center - new Vector3(0, 0.05f, 0);

        raycast1 = Physics2D.BoxCastAll(point1, new Vector2(edgeCollider2D.bounds.size.x, 0.1f), 0, Vector2.up, 1, layerMask1);
        distance = Vector3.Distance(transform.position, target);
        direction = (target - transform.position).normalized;

        // Near the end the wanted velocity shrinks with the distance, so the platform slows down;
        // with speed 4 and distance 2, the goal is 2 units per second along direction. The change
        // per frame is capped at speed times deltaTime.
        if (distance < speed)
        {
            velocity = Vector3.MoveTowards(velocity, direction * distance, speed * Time.deltaTime);
        }
        else
        {
            velocity = Vector3.MoveTowards(velocity, direction * speed, speed * Time.deltaTime);
        }

        // Floor(distance * 10) is 0 only for distances below 0.1, which counts as arrival and
        // starts the pause once.
        if (Mathf.Floor(distance * 10) == 0 && coroutineTimer == null)
        {
            coroutineTimer = StartCoroutine(IEnumeratorTimer());
        }
    }

    void FixedUpdate()
    {
        rigidBody2D.velocity = velocity;
    }

    IEnumerator IEnumeratorTimer()
    {
        yield return new WaitForSeconds(duration);

        if (target == targetPosition[0])
        {
            target = targetPosition[1];
        }
        else if (target == targetPosition[1])
        {
            target = targetPosition[0];
        }

        coroutineTimer = null;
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
                else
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
                else
                {
                    collision.gameObject.GetComponent<Rigidbody2D>().velocity = rigidBody2D.velocity;
                }
            }
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" ||  collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<External>().velocity = Vector2.zero;
        }
        else if (collision.gameObject.tag == "Object")
        {
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
