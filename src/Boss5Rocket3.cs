/*
 * Flies straight along the direction it faced when spawned, at speed 5. On any collision it spawns
 * an explosion, shakes the camera and destroys itself.
 */
using UnityEngine;

public class Boss5Rocket3 : MonoBehaviour
{
    private Rigidbody2D rigidBody2D;
    private Vector2 velocity;

    public GameObject explosion;

    // Start is called before the first frame update
    void Start()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
        
        // Move forward
        velocity = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad)) * 5f;
    }

    void FixedUpdate()
    {
        // Reassigned every physics step so the spawn-time heading is held.
        rigidBody2D.velocity = velocity;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Instantiate(explosion, GetComponent<BoxCollider2D>().bounds.center, transform.rotation);
        CameraController.CameraShake(0.5f, 0.25f);
        Destroy(gameObject);
    }
}
