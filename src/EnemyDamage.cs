/*
 * Applies this object's damage to the player on each trigger or collision entry, writing cg to the
 * player's CG component before Damage runs.
 */
using UnityEngine;

public class EnemyDamage : MonoBehaviour
{
    public float damage;
    public int cg;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<CG>().cg = cg;
            collision.gameObject.GetComponent<HPController>().Damage(damage);
        }
    }

    /// <summary>
    /// This fires only on entry, so staying in contact does not repeat the damage.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<CG>().cg = cg;
            collision.gameObject.GetComponent<HPController>().Damage(damage);
        }
    }
}
