/*
 * Spawns the assigned prefab here every duration seconds: Update starts a cycle only while no
 * coroutine handle is stored, and the cycle clears that handle after its wait.
 */
using System.Collections;
using UnityEngine;

public class Generator : MonoBehaviour
{
    public GameObject gameObjects;
    public float duration;

    private Coroutine coroutineGenerator;

    void Update()
    {
        if (coroutineGenerator == null)
        {
            coroutineGenerator = StartCoroutine(IEnumeratorGenerator());
        }
    }

    IEnumerator IEnumeratorGenerator()
    {
        Instantiate(gameObjects, transform.position, Quaternion.identity);

        yield return new WaitForSeconds(duration);
        coroutineGenerator = null;
    }
}
