/*
 * Toggles pause with Escape, but only when there is no game over, the settings panel is closed,
 * the screen fade is in its "Fade Out" state and no retry or quit transition is running. Pausing
 * sets timeScale to 0, pauses the AudioListener and shows the cursor. This object's AudioSource
 * ignores the listener pause so that menu sounds still play. Retry and Quit share one confirm
 * panel, and whichever text child is active decides what Confilm and Cancel do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pausePanel;
    public GameObject settingPanel;
    public GameObject confilmPanel;
    public GameObject quitConfilmText;
    public GameObject retryConfilmText;

    /// <summary>
    /// Recomputed at the end of every Update from the pause panel's visibility, so it follows any
    /// code that shows or hides that panel.
    /// </summary>
    public static bool isPause;

    /// <summary>
    /// One handle serves both retry and quit, so while either transition runs, the other cannot
    /// start and Escape is ignored.
    /// </summary>
    private Coroutine coroutineAction;

    private void Awake()
    {
        isPause = false;
    }

    private void Start()
    {
        GetComponent<AudioSource>().ignoreListenerPause = true;
    }

    private void Update()
    {
        // The fade state is compared as an exact string, so the pause key works only while
        // ColorScreenController reports exactly "Fade Out".
        if(!GameOverMenu.isGameOver && !SettingMenu.isSetting && ColorScreenController.colorScreenState == "Fade Out" && coroutineAction == null)
        {            
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(isPause)
                {
                    Time.timeScale = 1;
                    Cursor.visible = false;
                    AudioListener.pause = false;
                    pausePanel.SetActive(false);
                }
                else
                {
                    Time.timeScale = 0;
                    Cursor.visible = true;
                    AudioListener.pause = true;
                    pausePanel.SetActive(true);
                }
            }
        }

        // Both branches confine the cursor to the window; only isPause differs.
        if(pausePanel.activeSelf)
        {
            isPause = true;
            Cursor.lockState = CursorLockMode.Confined;
        }
        else
        {
            isPause = false;
            Cursor.lockState = CursorLockMode.Confined;
        }
    }

    public void Resume()
    {
        Time.timeScale = 1;
        Cursor.visible = false;
        AudioListener.pause = false;
        pausePanel.SetActive(false);
    }

    public void Retry()
    {
        confilmPanel.SetActive(true);
        retryConfilmText.SetActive(true);
    }

    public void Setting()
    {
        settingPanel.SetActive(true);
        pausePanel.SetActive(false);
    }

    public void Quit()
    {
        confilmPanel.SetActive(true);
        quitConfilmText.SetActive(true);

        if (coroutineAction == null)
        {
            confilmPanel.SetActive(true);
        }
    }

    /// <summary>
    /// The retry text is checked first, so if both texts were active, Confilm would retry.
    /// </summary>
    public void Confilm()
    {
        if(retryConfilmText.activeSelf)
        {
            if(coroutineAction == null)
            {
                coroutineAction = StartCoroutine(IEnumeratorRetry());
            }
        }
        else if(quitConfilmText.activeSelf)
        {
            if (coroutineAction == null)
            {
                coroutineAction = StartCoroutine(IEnumeratorQuit());
            }
        }
    }

    public void Cancel()
    {
        if (retryConfilmText.activeSelf)
        {
            if(coroutineAction == null)
            {
                confilmPanel.SetActive(false);
                retryConfilmText.SetActive(false);
            }
        }
        else if (quitConfilmText.activeSelf)
        {
            if (coroutineAction == null)
            {
                confilmPanel.SetActive(false);
                quitConfilmText.SetActive(false);
            }
        }
    }

    IEnumerator IEnumeratorRetry()
    {
        GameData.levelStatus = "Continue";
        GameData.Save();

        ColorScreenController.FadeIn();
        BGMController.FadeOut();
        // A real-time wait is needed because timeScale is 0 while paused, and a scaled wait would
        // never end.
        yield return new WaitForSecondsRealtime(3);

        // Reloads the current scene by name, with levelStatus already saved as "Continue".
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator IEnumeratorQuit()
    {
        ColorScreenController.FadeIn();
        BGMController.FadeOut();
        yield return new WaitForSecondsRealtime(3);

        SceneManager.LoadScene("Menu");
    }
}
