using UnityEngine;
using System.Collections;

public class Enemy3Grenade : MonoBehaviour
{
    // Variables
    Rigidbody2D rigidBody2D; // Reference to the GameObject's Rigidbody2D component.
    public GameObject explosion;
    
    float rotate; // Holds the angle for the grenade's rotation.
    GameObject player;

    void Awake()
    {
        // Find the Player.
        player = GameObject.Find("Player");
    }

    void Start()
    {
        // Get a component reference to the Rigidbody2D component called rigidBody2D.
        rigidBody2D = GetComponent<Rigidbody2D>();

        // Start the enumerator.
        StartCoroutine(IEnumeratorExplosion());
    }

    void Update()
    {
        // Rotate in the direction of travel via transform.rotation.
        rotate -= rigidBody2D.velocity.x * Time.timeScale;
        // The angle accumulates once per frame: moving right (positive x velocity) lowers it,
        // spinning clockwise, and it stops while paused because timeScale is zero.
        Quaternion target = Quaternion.AngleAxis(rotate, Vector3.forward);
        transform.rotation = target;
    }

        // Method for enumerating the explosion.
    IEnumerator IEnumeratorExplosion()
    {
        // Wait for 2 seconds, and then instantiate a GameObject of the explosion and destroy
        // the grenade GameObject.
        yield return new WaitForSeconds(2f);

        // The explosion takes the grenade's current spin angle.
        GameObject e = Instantiate(explosion, transform.position, transform.rotation);
        CameraController.CameraShake(0.5f, 0.25f);
        // The explosion clears half a second after spawning.
        Destroy(e, 0.5f);
        // The grenade goes last, after spawning the explosion from its position.
        Destroy(gameObject);
    }
}
