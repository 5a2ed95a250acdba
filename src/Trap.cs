/*
 * Subtracts damage from the hp of any Player or Enemy entering the trigger, and for the player
 * also copies cg into its CG component.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public int damage;
    public int cg;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<HPController>().hp -= damage;
            collision.gameObject.GetComponent<CG>().cg = cg;
        }

        if (collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<HPController>().hp -= damage;
        }
    }
}
