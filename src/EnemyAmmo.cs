/*
 * Enemy projectile that damages the player on contact, throws a spark off other surfaces unless it
 * spawned overlapping a collider, and destroys itself after travelling 350 units from its spawn
 * point.
 */
using UnityEngine;

public class EnemyAmmo : MonoBehaviour
{
    private BoxCollider2D boxCollider2D;
    private Collider2D raycast1;
    private Vector3 position;
    private bool isHit;

    public GameObject spark;
    public int damage;
    public int cg;

    void Start()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        position = boxCollider2D.bounds.center;
        LayerMask layerMask = 0b00000000000000000000000000000001 | 0b01100000000000000000000000000000;
        // A non-null result means the bullet started inside something, which later suppresses the
        // spark.
        raycast1 = Physics2D.OverlapPoint(boxCollider2D.bounds.center, layerMask);
    }

    private void Update()
    {
        if (Vector3.Distance(position, transform.position) > 350)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<CG>().cg = cg;
            collision.gameObject.GetComponent<HPController>().Damage(damage);
            Destroy(gameObject);
        }
        else if (!raycast1 && !isHit)
        {
            // Turns the y rotation into a sign: 0 gives 1, and 180 gives 180/-90+1 = -1.
            int direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
            Vector2 contact = boxCollider2D.ClosestPoint(boxCollider2D.bounds.center + new Vector3(direction * boxCollider2D.bounds.extents.x, 0));
            // The spark points back along the bullet's heading, turned 180 degrees with up to 22.5
            // degrees of random spread either way.
            Instantiate(spark, contact, Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + 180 + Random.Range(-22.5f, 22.5f)));
            Destroy(gameObject);
            isHit = true;
        }
        // This runs on every collision, so the bullet never survives any contact.
        Destroy(gameObject);
    }
}
