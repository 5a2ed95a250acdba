/*
 * Destroys any Object-tagged object that enters the trigger, but only when the gameObjects array
 * is not empty.
 */
using UnityEngine;

public class DestroyArea : MonoBehaviour
{
    public GameObject[] gameObjects;

    void OnTriggerEnter2D(Collider2D collision)
    {   
        for (int i = 0; i < gameObjects.Length; i++) {
            if (collision.gameObject.tag == "Object") {
                Destroy(collision.gameObject);
            }
        }
    }
}
