/*
 * Deals damage to Enemy-tagged objects it touches. For names EnemyGlobalVarible.isEnemy accepts, a
 * target for which IsAlert(object, name) is false has its hp set to 0 at once; otherwise the
 * IsAlert overload taking true is called and damage is subtracted. Other Enemy-tagged objects
 * simply lose damage.
 */
using UnityEngine;

public class PlayerSlash : MonoBehaviour
{
    public int damage;
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            if (EnemyGlobalVarible.isEnemy(collision.gameObject.name))
            {
                if (!EnemyGlobalVarible.IsAlert(collision.gameObject, collision.gameObject.name))
                {
                    collision.gameObject.GetComponent<HPController>().hp = 0;
                }
                else
                {
                    EnemyGlobalVarible.IsAlert(collision.gameObject, true);
                    
                    collision.gameObject.GetComponent<HPController>().hp -= damage;
                }
            }
            else
            {
                collision.gameObject.GetComponent<HPController>().hp -= damage;
            }
        }
    }
}
