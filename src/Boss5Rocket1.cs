/*
 * Aims a rocket once at the player's collider centre and flies it straight at speed 10. On any
 * collision it spawns an explosion, shakes the camera and destroys itself.
 */
using UnityEngine;

public class Boss5Rocket1 : MonoBehaviour
{
    private GameObject player;

    private Rigidbody2D rigidBody2D;
    private Vector2 velocity;

    public GameObject explosion;

    void Start()
    {
        player = GameObject.Find("Player");
        rigidBody2D = GetComponent<Rigidbody2D>();

        // Rotate
        var dir = player.GetComponent<BoxCollider2D>().bounds.center - transform.position;
        // Atan2 gives the heading in degrees. For example, a target straight above at (0,5) yields
        // 90, so the rocket turns to face +y.
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion angleAxis = Quaternion.AngleAxis(angle, Vector3.forward);

        transform.rotation = angleAxis;

        // Go to player
        velocity = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad)) * 10f;
    }

    void FixedUpdate()
    {
        // Velocity is reassigned every physics step, so the heading fixed in Start never changes.
        rigidBody2D.velocity = velocity;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Instantiate(explosion, GetComponent<BoxCollider2D>().bounds.center, transform.rotation);
        CameraController.CameraShake(0.5f, 0.25f);
        Destroy(gameObject);
    }
}
