using UnityEngine;

public class Boss5Rocket2 : MonoBehaviour
{
    private GameObject player;

    private Rigidbody2D rigidBody2D;
    private Vector2 velocity;

    public GameObject explosion;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        rigidBody2D = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rotate
        var dir = player.GetComponent<BoxCollider2D>().bounds.center - transform.position;
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion angleAxis = Quaternion.AngleAxis(angle, Vector3.forward);

        // Turns only part of the way each frame, so the rocket curves toward the player instead of
        // snapping.
        transform.rotation = Quaternion.Slerp(transform.rotation, angleAxis, 5f * Time.deltaTime);

        // Go to player
        // Direction is recomputed every frame from the current rotation, so speed stays 5 while
        // steering.
        velocity = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad)) * 5f;
    }

    /// <summary>
    /// Velocity set in Update is applied here; physics uses the latest heading.
    /// </summary>
    void FixedUpdate()
    {
        rigidBody2D.velocity = velocity;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Instantiate(explosion, GetComponent<BoxCollider2D>().bounds.center, transform.rotation);
        CameraController.CameraShake(0.15f, 0.25f);
        Destroy(gameObject);
    }
}
