/*
 * Watches the player's HPController every frame. Once hp is 0 or below, it runs a game-over
 * sequence that starts only once per scene instance. The sequence unlocks and saves the CG clip
 * whose index the player's CG component reports, then waits, fades the screen and the music,
 * freezes time and shows the game-over panel. The static isGameOver flag tells other scripts, such
 * as PauseMenu, that the sequence has begun. Continue saves levelStatus "Continue" and reloads the
 * current scene; Quit opens a confirm panel, and Confilm loads "Menu".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class GameOverMenu : MonoBehaviour
{
    public GameObject confilmPanel;
    public GameObject gameOver;
    public GameObject cgPlayer;

    private GameObject player;

    private float hp;

    private int cg;

    private Coroutine coroutineContinue;
    private Coroutine coroutineGameOver;
    private Coroutine coroutineQuit;

    /// <summary>
    /// A static field keeps its value across scene loads, which is why Awake resets it for each new
    /// scene.
    /// </summary>
    public static bool isGameOver;

    private void Awake()
    {
        isGameOver = false;
    }

    private void Start()
    {
        GetComponent<AudioSource>().ignoreListenerPause = true;
        cgPlayer.GetComponent<VideoPlayer>().targetTexture.Release();
        player = GameObject.Find("Player");
    }

    private void Update()
    {
        hp = player.GetComponent<HPController>().hp;
        // coroutineGameOver is never cleared, so after the first trigger the sequence cannot start
        // again in this scene.
        if(hp <= 0 && coroutineGameOver == null)
        {
            coroutineGameOver = StartCoroutine(IEnumeratorGameOver());
        }
    }

    IEnumerator IEnumeratorGameOver()
    {
        isGameOver = true;
        cg = player.GetComponent<CG>().cg;
        
        cgPlayer.GetComponent<VideoPlayer>().clip = Resources.Load<VideoClip>("Video/CG/CG_" + cg);

        // cg is used directly as an array index, so an index outside GameData.cg throws before the
        // save.
        GameData.cg[cg] = true;
        GameData.Save();

        // All waits here and in the Continue and Quit coroutines use real time, because timeScale
        // is 0 after this sequence and scaled waits would never finish.
        yield return new WaitForSecondsRealtime(3f);

        ColorScreenController.FadeIn();

        BGMController.FadeOut();

        yield return new WaitForSecondsRealtime(3);

        Time.timeScale = 0;
        AudioListener.pause = false;

        gameOver.SetActive(true);

        ColorScreenController.FadeOut();

        Cursor.visible = true;
    }

    public void Continue()
    {
        if(coroutineContinue == null)
        {
            coroutineContinue = StartCoroutine(IEnumeratorContinue());
        }
    }

    IEnumerator IEnumeratorContinue()
    {
        GameData.levelStatus = "Continue";
        GameData.Save();

        ColorScreenController.FadeIn();
        yield return new WaitForSecondsRealtime(3);

        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    public void Quit()
    {
        confilmPanel.SetActive(true);
    }

    public void Confilm()
    {
        if(coroutineQuit == null)
        {
            coroutineQuit = StartCoroutine(IEnumeratorQuit());
        }
    }

    public void Cancel()
    {
        if(coroutineQuit == null)
        {
            confilmPanel.SetActive(false);
        }
    }

    IEnumerator IEnumeratorQuit()
    {
        ColorScreenController.FadeIn();
        yield return new WaitForSecondsRealtime(3f);

        SceneManager.LoadScene("Menu");
    }
}
