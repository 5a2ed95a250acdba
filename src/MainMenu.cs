/*
 * Handles the title menu's four buttons. Hovering a button colours its label (1, 0, 0.583333) and
 * sets the other three labels to white, and the option field records which one is highlighted.
 * Clicking a button opens the level panel, the gallery panel, the settings panel or a quit
 * confirmation. The gallery and quit paths run coroutines that fade the screen and music first.
 * isAction blocks other clicks during those coroutines, and a running quit coroutine also stops
 * hover highlighting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public GameObject menuPanel;
    public GameObject levelPanel;
    public GameObject galleryPanel;
    public GameObject settingPanel;
    public GameObject confirmPanel;
    public Button startButton, galleryButton, settingButton, quitButton;

    private Coroutine coroutineQuit;
    private Coroutine coroutineGallery;

    /// <summary>
    /// 0 means nothing is highlighted; 1 to 4 mean start, gallery, setting and quit. Each hover
    /// handler returns early when its own number is already set.
    /// </summary>
    private int option;

    private bool isAction;

    public void StartButtonPointerEnter()
    {
        if(option != 1 && coroutineQuit == null)
        {
            option = 1;
            // Find searches the direct children for one named "Text"; if none exists, Find returns
            // null and the chained GetComponent call throws.
            startButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 0.0f, 0.583333f);
            galleryButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            settingButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            quitButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
        }
    }
    public void GalleryButtonPointerEnter()
    {
        if (option != 2 && coroutineQuit == null)
        {
            option = 2;
            startButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            galleryButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 0.0f, 0.583333f);
            settingButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            quitButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
        }
    }

    public void SettingButtonPointerEnter()
    {
        if (option != 3 && coroutineQuit == null)
        {
            option = 3;
            startButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            galleryButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            settingButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 0.0f, 0.583333f);
            quitButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
        }
    }

    public void QuitButtonPointerEnter()
    {
        if (option != 4 && coroutineQuit == null)
        {
            option = 4;
            startButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            galleryButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            settingButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
            quitButton.transform.Find("Text").gameObject.GetComponent<Text>().color = new Color(1.0f, 0.0f, 0.583333f);
        }
    }

    public void StartButtonOnClick()
    {
        if (!isAction)
        {
            isAction = true;
            levelPanel.SetActive(true);
            menuPanel.SetActive(false);
            isAction = false;
        }     
    }

    public void GalleryButtonOnClick()
    {
        if (!isAction && coroutineGallery == null)
        {
            coroutineGallery = StartCoroutine(IEnumeratorGallery());
        }
    }

    /// <summary>
    /// Fades the screen and the music out, waits one scaled second, then shows the gallery while
    /// the screen is covered. When the player returns, GalleryMenu.Back restarts music track 0.
    /// </summary>
    IEnumerator IEnumeratorGallery()
    {
        isAction = true;

        ColorScreenController.FadeIn();
        BGMController.FadeOut();

        yield return new WaitForSeconds(1);

        galleryPanel.SetActive(true);
        menuPanel.SetActive(false);

        ColorScreenController.FadeOut();

        isAction = false;
        coroutineGallery = null;
    }

    public void SettingButtonOnClick()
    {
        if (!isAction)
        {
            isAction = true;
            settingPanel.SetActive(true);
            menuPanel.SetActive(false);
            isAction = false;
        }
    }

    public void QuitButtonOnClick()
    {
        // Only opens the confirmation; quitting starts from QuitConfirmButtonOnClick.
        if (!isAction)
        {
            confirmPanel.SetActive(true);
        }
    }

    public void QuitConfirmButtonOnClick()
    {
        if (!isAction && coroutineQuit == null)
        {
            coroutineQuit = StartCoroutine(IEnumeratorQuit());
        }
    }

    public void QuitCancelButtonOnClick()
    {
        if (!isAction)
        {
            confirmPanel.SetActive(false);
        }
    }

    /// <summary>
    /// isAction stays true for the whole three-second fade, so every other click handler is ignored
    /// until Application.Quit runs. In the Unity editor, Application.Quit is ignored, so the flags
    /// after it are reset there.
    /// </summary>
    IEnumerator IEnumeratorQuit()
    {
        isAction = true;

        ColorScreenController.FadeIn();
        BGMController.FadeOut();

        yield return new WaitForSeconds(3);

        Application.Quit();

        isAction = false;
        coroutineQuit = null;
    }
}
