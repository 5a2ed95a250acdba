/*
 * A MonoBehaviour whose Awake and Update are empty and whose coroutine yields a single frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSystem : MonoBehaviour
{
    private void Awake()
    {

    }

    private void Update()
    {

    }

    private IEnumerator LoadScene()
    {
        yield return null;
    }
}
