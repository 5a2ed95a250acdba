/*
 * Explodes when touched by a collider tagged Player Damage, Enemy Damage or Damage, through either
 * a trigger or a collision. The drum is deactivated, the explosion prefab spawns two units above
 * it, and the camera shakes.
 */
using UnityEngine;

public class OilDrum : MonoBehaviour
{
    public GameObject explosion;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player Damage" || 
            collision.gameObject.tag == "Enemy Damage" || 
            collision.gameObject.tag == "Damage")
        {
            gameObject.SetActive(false);

            Instantiate(explosion, transform.position + new Vector3(0, 2f), transform.rotation);
            CameraController.CameraShake(1f, 0.5f);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player Damage" ||
            collision.gameObject.tag == "Enemy Damage" ||
            collision.gameObject.tag == "Damage")
        {
            gameObject.SetActive(false);

            Instantiate(explosion, transform.position + new Vector3(0, 2f), transform.rotation);
            CameraController.CameraShake(1f, 0.5f);
        }
    }
}
