/*
 * Handles a player projectile that records its start point and is destroyed once more than 35
 * units from it. An enemy hit within 27.5 units of the start alerts that enemy and damages it, and
 * every enemy hit destroys the bullet. Any other hit spawns a spark, unless the bullet began
 * overlapping a collider on layers 0, 29 or 30; in that case it only vanishes.
 */
using UnityEngine;

public class PlayerAmmo : MonoBehaviour
{
    private BoxCollider2D boxCollider2D;
    private Collider2D raycast1;
    private Vector3 position;
    private bool isHit;

    public GameObject spark;
    public int damage;

    void Start()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        position = boxCollider2D.bounds.center;

        LayerMask layerMask1 = (1 << 0 | 1 << 29 | 1 << 30);

        raycast1 = Physics2D.OverlapPoint(boxCollider2D.bounds.center, layerMask1);
    }

    void Update()
    {
        if (Vector3.Distance(position, transform.position) > 35)
        {
            Destroy(gameObject);
        }
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            if (Vector3.Distance(position, collision.gameObject.GetComponent<BoxCollider2D>().bounds.center) <= 27.5f)
            {
                EnemyGlobalVarible.IsAlert(collision.gameObject, true);
                collision.gameObject.GetComponent<HPController>().Damage(damage);
                Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }

            return;
        }

        if (raycast1 == false)
        {
            if (!isHit)
            {
                // With y at 0 the factor is 0 / -90 + 1 = 1, and with y at 180 it is -1, so the
                // spark sits on the leading side of the box.
                int c = (int)(transform.rotation.eulerAngles.y / -90 + 1);

                Vector2 pointPosition = boxCollider2D.ClosestPoint(boxCollider2D.bounds.center + new Vector3(c * boxCollider2D.bounds.extents.x, 0));

                Instantiate(spark, pointPosition, Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 
                    transform.rotation.eulerAngles.z + 180 + Random.Range(-22.5f, 22.5f)));

                Destroy(gameObject);

                isHit = true;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
