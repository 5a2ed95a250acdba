/*
 * Particle hits on an object tagged Player set its CG value to cg and subtract damage from its HP.
 */
using UnityEngine;

public class Boss3Smoke : MonoBehaviour
{
    public float damage;
    public int cg;

    private void OnParticleCollision(GameObject collision)
    {
        if (collision.gameObject.tag == "Player" && collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<CG>().cg = cg;
            collision.gameObject.GetComponent<HPController>().hp -= damage;
        }
    }
}
