/*
 * Provides a coroutine that turns off collision between this platform's collider and a given
 * object's collider, waits one second, then turns it back on.
 */
using System.Collections;
using UnityEngine;

public class Platform : MonoBehaviour
{
    public IEnumerator IEnumeratorIgnoreCollision(GameObject gameObjects)
    {
        Physics2D.IgnoreCollision
        (
            GetComponent<Collider2D>(),
            gameObjects.gameObject.GetComponent<Collider2D>()
        );

        yield return new WaitForSeconds(1);
        Physics2D.IgnoreCollision
        (
            GetComponent<Collider2D>(),
            gameObjects.gameObject.GetComponent<Collider2D>(), false
        );
    }
}
