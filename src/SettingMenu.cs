/*
 * Binds the settings panel's controls to the static SettingData fields. Start and Back copy
 * SettingData into the controls, and while the panel is shown, Update writes any changed control
 * value back into SettingData each frame. A change to screen mode or resolution is applied at once
 * through DisplayScreen, and the previous pair is kept. A confirm panel then opens with a
 * ten-second countdown that restores the previous pair unless the player confirms. Delete, Default
 * and Apply only open the shared confirm panel with their own text, and Confirm and Cancel act on
 * whichever text is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingMenu : MonoBehaviour
{
    public GameObject menuPanel;
    public GameObject settingPanel;
    public GameObject confirmPanel;
    public GameObject confirmDeleteText;
    public GameObject confirmDefaultText;
    public GameObject confirmApplyText;
    public GameObject confirmPreviewText;
    public GameObject confirmCountdownText;
    public Dropdown languageDropDown;
    public Dropdown screenModeDropDown;
    public Dropdown resolutionDropDown;
    public Dropdown difficultyDropDown;
    public Slider cameraSpeedSlider;
    public Slider masterVolumeSlider;
    public Slider bgmVolumeSlider;
    public Slider sfxVolumeSlider;

    /// <summary>
    /// The screen mode and resolution in effect before the latest display change. Cancel and the
    /// end of the countdown restore both of them.
    /// </summary>
    private int lastScreenMode;
    private int lastResolution;

    private int confirmCountdown;

    private Coroutine coroutineConfirmCountdown;

    /// <summary>
    /// Mirrors settingPanel.activeSelf every frame; PauseMenu reads it to ignore Escape while
    /// settings are open.
    /// </summary>
    public static bool isSetting;

    private void Start()
    {
        GetComponent<AudioSource>().ignoreListenerPause = true;

        languageDropDown.value = SettingData.language;
        screenModeDropDown.value = SettingData.screenMode;
        resolutionDropDown.value = SettingData.resolution;
        difficultyDropDown.value = SettingData.difficulty;
        cameraSpeedSlider.value = SettingData.cameraSpeed;
        masterVolumeSlider.value = SettingData.masterVolume;
        bgmVolumeSlider.value = SettingData.bgmVolume;
        sfxVolumeSlider.value = SettingData.sfxVolume;

        // Applies the stored screen mode and resolution when the scene starts.
        DisplayScreen();
    }

    private void Update()
    {
        isSetting = settingPanel.activeSelf;

        if (settingPanel.activeSelf)
        {
            // Right after Start, the controls equal SettingData, so each block here acts only
            // after the player changes a control.
            if(languageDropDown.value != SettingData.language)
            {
                SettingData.language = languageDropDown.value;
            }

            if (screenModeDropDown.value != SettingData.screenMode)
            {               
                // The old pair must be recorded before SettingData is overwritten, because it is
                // the value a revert goes back to.
                lastScreenMode = SettingData.screenMode;
                lastResolution = SettingData.resolution;

                SettingData.screenMode = screenModeDropDown.value;

                DisplayScreen();

                confirmPanel.SetActive(true);
                confirmPreviewText.SetActive(true);
                confirmCountdownText.SetActive(true);

                // A new countdown starts on every change and replaces one already running.
                if (coroutineConfirmCountdown != null)
                {
                    StopCoroutine(coroutineConfirmCountdown);
                }
                coroutineConfirmCountdown = StartCoroutine(IEnumeratorConfirmCountdown());
            }

            if (resolutionDropDown.value != SettingData.resolution)
            {
                lastScreenMode = SettingData.screenMode;
                lastResolution = SettingData.resolution;

                SettingData.resolution = resolutionDropDown.value;

                DisplayScreen();

                confirmPanel.SetActive(true);
                confirmPreviewText.SetActive(true);
                confirmCountdownText.SetActive(true);

                if (coroutineConfirmCountdown != null)
                {
                    StopCoroutine(coroutineConfirmCountdown);
                }
                coroutineConfirmCountdown = StartCoroutine(IEnumeratorConfirmCountdown());
            }

            if (difficultyDropDown.value != SettingData.difficulty)
            {
                SettingData.difficulty = difficultyDropDown.value;
            }

            // Slider values are compared exactly, so any movement of the slider is copied.
            if (cameraSpeedSlider.value != SettingData.cameraSpeed)
            {
                SettingData.cameraSpeed = cameraSpeedSlider.value;
            }

            if (masterVolumeSlider.value != SettingData.masterVolume)
            {
                SettingData.masterVolume = masterVolumeSlider.value;
            }

            if (bgmVolumeSlider.value != SettingData.bgmVolume)
            {
                SettingData.bgmVolume = bgmVolumeSlider.value;
            }

            if (sfxVolumeSlider.value != SettingData.sfxVolume)
            {
                SettingData.sfxVolume = sfxVolumeSlider.value;
            }
        }
    }

    public void Delete()
    {
        confirmPanel.SetActive(true);
        confirmDeleteText.SetActive(true);
    }

    public void Default()
    {
        confirmPanel.SetActive(true);
        confirmDefaultText.SetActive(true);
    }

    public void Apply()
    {
        confirmPanel.SetActive(true);
        confirmApplyText.SetActive(true);
    }

    public void Back()
    {
        menuPanel.SetActive(true);
        settingPanel.SetActive(false);

        // Reloads SettingData through SettingData.Load and copies it into the controls. Edits
        // since then that were not saved through Apply are dropped.
        SettingData.Load();       

        languageDropDown.value = SettingData.language;
        screenModeDropDown.value = SettingData.screenMode;
        resolutionDropDown.value = SettingData.resolution;
        difficultyDropDown.value = SettingData.difficulty;
        cameraSpeedSlider.value = SettingData.cameraSpeed;
        masterVolumeSlider.value = SettingData.masterVolume;
        bgmVolumeSlider.value = SettingData.bgmVolume;
        sfxVolumeSlider.value = SettingData.sfxVolume;

        DisplayScreen();
    }

    public void Confirm()
    {
        if(confirmDeleteText.activeSelf)
        {
            // Deleting calls GameData.Default; the settings are not touched.
            GameData.Default();

            confirmDeleteText.SetActive(false);
            confirmPanel.SetActive(false);
        }
        else if(confirmDefaultText.activeSelf)
        {
            // After the defaults are restored, the controls are refreshed from them so that the
            // next Update does not write the old control values back.
            SettingData.Default();

            languageDropDown.value = SettingData.language;
            screenModeDropDown.value = SettingData.screenMode;
            resolutionDropDown.value = SettingData.resolution;
            difficultyDropDown.value = SettingData.difficulty;
            cameraSpeedSlider.value = SettingData.cameraSpeed;
            masterVolumeSlider.value = SettingData.masterVolume;
            bgmVolumeSlider.value = SettingData.bgmVolume;
            sfxVolumeSlider.value = SettingData.sfxVolume;

            DisplayScreen();

            confirmDefaultText.SetActive(false);
            confirmPanel.SetActive(false);
        }
        else if(confirmApplyText.activeSelf)
        {
            // Only this branch calls SettingData.Save; the other changes stay in SettingData and
            // can be replaced by Back.
            SettingData.Save();

            confirmApplyText.SetActive(false);
            confirmPanel.SetActive(false);
        }
        else if(confirmPreviewText.activeSelf)
        {
            // Confirming keeps the new display settings: the countdown is stopped before it can
            // revert them.
            StopCoroutine(coroutineConfirmCountdown);
            coroutineConfirmCountdown = null;

            confirmCountdownText.SetActive(false);
            confirmPreviewText.SetActive(false);
            confirmPanel.SetActive(false);
        }
    }

    public void Cancel()
    {
        if (confirmDeleteText.activeSelf)
        {
            confirmDeleteText.SetActive(false);
            confirmPanel.SetActive(false);
        }
        else if (confirmDefaultText.activeSelf)
        {
            confirmDefaultText.SetActive(false);
            confirmPanel.SetActive(false);
        }
        else if (confirmApplyText.activeSelf)
        {
            confirmApplyText.SetActive(false);
            confirmPanel.SetActive(false);
        }
        else if (confirmPreviewText.activeSelf)
        {
            // Restores the previous pair and updates the dropdowns to match, so Update sees no
            // difference and does not start another countdown.
            SettingData.screenMode = lastScreenMode;
            SettingData.resolution = lastResolution;
            screenModeDropDown.value = SettingData.screenMode;
            resolutionDropDown.value = SettingData.resolution;

            DisplayScreen();

            StopCoroutine(coroutineConfirmCountdown);
            coroutineConfirmCountdown = null;

            confirmCountdownText.SetActive(false);
            confirmPreviewText.SetActive(false);
            confirmPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Turns the two setting indices into a Screen.SetResolution call. Resolution indices 0 to 8
    /// map to fixed sizes, and any other index leaves both sizes at 0. Screen mode indices 0 to 3
    /// map to exclusive fullscreen, fullscreen window, maximized window and windowed; any other
    /// index makes no call. For example, resolution 2 with screen mode 3 gives 1280x720 windowed.
    /// </summary>
    void DisplayScreen()
    {
        Vector2 resolution = Vector2.zero;

        switch (SettingData.resolution)
        {
            case 0:
                resolution.x = 800;
                resolution.y = 600;
                break;
            case 1:
                resolution.x = 1024;
                resolution.y = 768;
                break;
            case 2:
                resolution.x = 1280;
                resolution.y = 720;
                break;
            case 3:
                resolution.x = 1280;
                resolution.y = 800;
                break;
            case 4:
                resolution.x = 1360;
                resolution.y = 768;
                break;
            case 5:
                resolution.x = 1366;
                resolution.y = 768;
                break;
            case 6:
                resolution.x = 1440;
                resolution.y = 900;
                break;
            case 7:
                resolution.x = 1600;
                resolution.y = 900;
                break;
            case 8:
                resolution.x = 1920;
                resolution.y = 1080;
                break;
        }

        switch (SettingData.screenMode)
        {
            case 0:
                Screen.SetResolution((int)resolution.x, (int)resolution.y, FullScreenMode.ExclusiveFullScreen);
                break;
            case 1:
                Screen.SetResolution((int)resolution.x, (int)resolution.y, FullScreenMode.FullScreenWindow);
                break;
            case 2:
                Screen.SetResolution((int)resolution.x, (int)resolution.y, FullScreenMode.MaximizedWindow);
                break;
            case 3:
                Screen.SetResolution((int)resolution.x, (int)resolution.y, FullScreenMode.Windowed);
                break;
        }
    }

    /// <summary>
    /// Shows 10, then counts down once per real second to 0. After ten seconds it reverts the
    /// display in the same way Cancel does. Real-time waits keep the countdown running when the
    /// menu is opened while timeScale is 0.
    /// </summary>
    IEnumerator IEnumeratorConfirmCountdown()
    {
        confirmCountdown = 10;
        confirmCountdownText.GetComponent<Text>().text = confirmCountdown.ToString();

        for(int i = 0; i < 10; i++)
        {
            yield return new WaitForSecondsRealtime(1);

            confirmCountdown--;
            confirmCountdownText.GetComponent<Text>().text = confirmCountdown.ToString();
        }

        SettingData.screenMode = lastScreenMode;
        SettingData.resolution = lastResolution;
        screenModeDropDown.value = SettingData.screenMode;
        resolutionDropDown.value = SettingData.resolution;

        DisplayScreen();

        StopCoroutine(coroutineConfirmCountdown);
        coroutineConfirmCountdown = null;

        // Hides the countdown, the preview text and the panel, so a later Confirm or Cancel no
        // longer finds the preview branch active.
        confirmCountdownText.SetActive(false);
        confirmPreviewText.SetActive(false);
        confirmPanel.SetActive(false);

        coroutineConfirmCountdown = null;
    }
}
