/*
 * When a Player-tagged collider enters this trigger, subtracts damage from its hp and overwrites
 * its cg with this value.
 */
using UnityEngine;

public class Boss5Explosion : MonoBehaviour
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
    }
}
