/*
 * Subtracts damage from the HPController of any Player or Enemy that touches the explosion,
 * through either a trigger or a collision. For the Player it also writes cg to the CG component.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public int damage;
    public int cg;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            // Damage lands once per enter event, so staying inside does not hit again; hp is not
            // clamped here.
            collision.gameObject.GetComponent<HPController>().hp -= damage;
            collision.gameObject.GetComponent<CG>().cg = cg;
        }
        if (collision.gameObject.tag == "Enemy") {
            collision.gameObject.GetComponent<HPController>().hp -= damage;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            collision.gameObject.GetComponent<HPController>().hp -= damage;
            collision.gameObject.GetComponent<CG>().cg = cg;
        }
        if (collision.gameObject.tag == "Enemy") {
            collision.gameObject.GetComponent<HPController>().hp -= damage;
        }
    }
}
