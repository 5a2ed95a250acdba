/*
 * Handles leaving a level. Trigger callbacks track whether the Player is inside, and Update starts
 * the exit coroutine when the player is inside, alive and presses q. The coroutine unlocks the
 * next level in GameData, saves, plays a sound and starts the screen and music fades. After three
 * seconds it loads the following scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Exit : MonoBehaviour
{
    GameObject player;
    AudioSource audioSource;

    Coroutine coroutineExit;

    bool isPlayer;

    public string scene;

    public AudioClip audioClip;

    void Start()
    {
        player = GameObject.Find("Player");
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // The handle is never reset, so this exit starts its sequence at most once.
        if (isPlayer == true && player.GetComponent<HPController>().hp > 0.0f && Input.GetKeyDown("q") && coroutineExit == null) {
            coroutineExit = StartCoroutine(IEnumeratorExit());
        }
    }

    IEnumerator IEnumeratorExit()
    {
        GameData.levelStatus = "New Game";
        // Each level unlocks the one after it. Level 5 and Level 1 Demo unlock nothing. A scene
        // name not listed matches neither switch, so only the save, the sound and the fades
        // happen.
        switch (scene) {
            case "Level 5": break;
            case "Level 4": GameData.level5 = true; break;
            case "Level 3": GameData.level4 = true; break;
            case "Level 2": GameData.level3 = true; break;
            case "Level 1": GameData.level2 = true; break;
            case "Level 1 Demo": break;
        }
        GameData.Save();
        audioSource.PlayOneShot(audioClip);
        ColorScreenController.FadeIn();
        BGMController.FadeOut();
        // The wait lets the fades run before the next scene is requested.
        yield return new WaitForSeconds(3.0f);
        switch (scene) {
            case "Level 5": SceneManager.LoadSceneAsync("Ending"); break;
            case "Level 4": SceneManager.LoadSceneAsync("Level 5"); break;
            case "Level 3": SceneManager.LoadSceneAsync("Level 4"); break;
            case "Level 2": SceneManager.LoadSceneAsync("Level 3"); break;
            case "Level 1": SceneManager.LoadSceneAsync("Level 2"); break;
            case "Level 1 Demo": SceneManager.LoadSceneAsync("Credit Demo"); break;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = false;        
        }
    }
}
