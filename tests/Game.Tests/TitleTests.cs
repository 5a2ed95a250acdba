/*
 * Starts the title scene through TitleScene.AddScenes and the Menu scene. It then plays the menus
 * by calling the game's handlers by name through Click. The checks cover save files, static
 * settings, panel states, button text colours, screen size, volumes and fades. GameSave and
 * SettingSave point into the per-test data folder. Several tests save, overwrite the static fields
 * in memory, reload Menu and check that the saved values return, which ties the writing and
 * reading of both files together.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// Jobs 1–7: the title scene as the start builds it, played through the game's own classes.
/// </summary>
public class TitleTests : Scene
{
    string GameSave
    {
        get
        {
            return Path.Combine(dataPath, "Save", "game.save");
        }
    }

    string SettingSave
    {
        get
        {
            return Path.Combine(dataPath, "Save", "setting.save");
        }
    }

    /// <summary>
    /// Registers the scenes, loads Menu and steps one frame so its components start and load or
    /// create the save files.
    /// </summary>
    static void StartTitle()
    {
        TitleScene.AddScenes();
        SceneManager.Load("Menu");
        Host.Step(Frame);
    }

    static Color TextColor(Button button)
    {
        return button.transform.Find("Text").GetComponent<Text>().color;
    }

    // Job 1: progress data

    [Fact]
    public void ProgressDefaultsAreWrittenThenLoadedOnTheNextStart()
    {
        // On a first start with no save file, defaults are written: status New Game, only level 1
        // open and no cg entry set.
        StartTitle();
        Assert.True(File.Exists(GameSave));
        Assert.Equal("New Game", GameData.levelStatus);
        Assert.True(GameData.level1);
        Assert.False(GameData.level2);
        Assert.DoesNotContain(true, GameData.cg);

        GameData.level3 = true;
        GameData.cg[4] = true;
        GameData.levelStatus = "Continue";
        // Save writes the changed values. Clearing them in memory and reloading Menu shows they
        // come back from the file and not from the statics.
        GameData.Save();
        GameData.level3 = false;
        GameData.cg[4] = false;
        SceneManager.Load("Menu");
        Host.Step(Frame);

        Assert.True(GameData.level3);
        Assert.True(GameData.cg[4]);
        Assert.Equal("Continue", GameData.levelStatus);
    }

    // Job 2: settings data

    [Fact]
    public void SettingDefaultsAreWrittenThenLoadedOnTheNextStart()
    {
        StartTitle();
        Assert.True(File.Exists(SettingSave));
        // The four integer settings come first, then the four volumes, all at their defaults.
        Assert.Equal(new[] { 0, 0, 8, 1 }, new[] { SettingData.language, SettingData.screenMode, SettingData.resolution, SettingData.difficulty });
        Assert.Equal(new[] { 5f, 5f, 5f, 5f }, new[] { SettingData.cameraSpeed, SettingData.masterVolume, SettingData.bgmVolume, SettingData.sfxVolume });

        SettingData.language = 2;
        SettingData.sfxVolume = 7;
        SettingData.Save();
        SettingData.language = 0;
        SettingData.sfxVolume = 0;
        SceneManager.Load("Menu");
        Host.Step(Frame);

        Assert.Equal(2, SettingData.language);
        Assert.Equal(7f, SettingData.sfxVolume);
    }

    [Fact]
    public void ASettingsFileHoldingAnotherTypeIsRefused()
    {
        Directory.CreateDirectory(Path.Combine(dataPath, "Save"));
        // The settings file holds a List<int> instead of settings data. Starting the title must
        // record a SerializationException in Host.errors.
        using (FileStream stream = new FileStream(SettingSave, FileMode.Create))
        {
            new BinaryFormatter().Serialize(stream, new System.Collections.Generic.List<int> { 1 });
        }

        StartTitle();

        Assert.Contains(Host.errors, e => e is SerializationException);
    }

    // Job 3: title menu

    [Fact]
    public void TitleMenuResetsTheSceneHighlightsAndOpensPanels()
    {
        // Time, audio and cursor are left paused before the start, so the asserts show the title
        // resets each one.
        Time.timeScale = 0;
        AudioListener.pause = true;
        Cursor.visible = false;
        StartTitle();
        MainMenu menu = Find<MainMenu>();

        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(Cursor.visible);
        Assert.True(Find<ColorScreenController>().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Color Screen_Fade Out"));

        // Pointer enter tints that button's text. Moving to another button turns the earlier one,
        // and every other button, back to white.
        Click<MainMenu>("GalleryButtonPointerEnter");
        Assert.Equal(new Color(1.0f, 0.0f, 0.583333f), TextColor(menu.galleryButton));
        Click<MainMenu>("StartButtonPointerEnter");
        Assert.Equal(new Color(1.0f, 0.0f, 0.583333f), TextColor(menu.startButton));
        Assert.Equal(Color.white, TextColor(menu.galleryButton));
        Assert.Equal(Color.white, TextColor(menu.settingButton));
        Assert.Equal(Color.white, TextColor(menu.quitButton));

        Click<MainMenu>("StartButtonOnClick");
        Assert.True(menu.levelPanel.activeSelf);
        Assert.False(menu.menuPanel.activeSelf);
    }

    [Fact]
    public void GalleryOpensOnlyAfterTheOneSecondFade()
    {
        StartTitle();
        MainMenu menu = Find<MainMenu>();

        // The gallery panel waits for the screen fade: still closed at 0.9 s, open by 1.1 s.
        Click<MainMenu>("GalleryButtonOnClick");
        Host.Run(0.9f);
        Assert.False(menu.galleryPanel.activeSelf);
        Host.Run(0.2f);
        Assert.True(menu.galleryPanel.activeSelf);
        Assert.False(menu.menuPanel.activeSelf);
    }

    [Fact]
    public void QuitAsksCancelClosesAndConfirmQuitsAfterThreeSeconds()
    {
        StartTitle();
        MainMenu menu = Find<MainMenu>();

        Click<MainMenu>("QuitButtonOnClick");
        Assert.True(menu.confirmPanel.activeSelf);
        Click<MainMenu>("QuitCancelButtonOnClick");
        Assert.False(menu.confirmPanel.activeSelf);

        Click<MainMenu>("QuitButtonOnClick");
        Click<MainMenu>("QuitConfirmButtonOnClick");
        // Once quitting has begun the highlight stays still.
        Click<MainMenu>("QuitButtonPointerEnter");
        Assert.Equal(Color.white, TextColor(menu.quitButton));
        // Application.quit is still unset at 2.9 s after confirm and set by 3.1 s.
        Host.Run(2.9f);
        Assert.False(Application.quit);
        Host.Run(0.2f);
        Assert.True(Application.quit);
    }

    // Job 4: stage select

    [Fact]
    public void NormalConfirmSavesAndLoadsTheOpeningAfterThreeSeconds()
    {
        StartTitle();
        Click<MainMenu>("StartButtonOnClick");
        StageMenu stage = Find<StageMenu>();
        // With only level 1 open, both arrows start hidden.
        Assert.False(stage.nextButton.activeSelf);
        Assert.False(stage.lastButton.activeSelf);

        Click<StageMenu>("LevelButton");
        // Hard sets difficulty 2 at once. Cancel restores the earlier value, 1, and closes the
        // confirm panel.
        Click<StageMenu>("HardButton");
        Assert.Equal(2, SettingData.difficulty);
        Click<StageMenu>("Cancel");
        Assert.Equal(1, SettingData.difficulty);
        Assert.False(stage.ConfirmPanel.activeSelf);

        // The save is deleted first to show that Confirm writes it again. The scene must switch to
        // Opening between 2.9 and 3.1 s later.
        File.Delete(GameSave);
        Click<StageMenu>("NormalButton");
        Click<StageMenu>("Confirm");
        Assert.True(File.Exists(GameSave));
        Host.Run(2.9f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("Opening", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StageSelectStepsThroughUnlockedStagesOnly()
    {
        StartTitle();
        // Level 3 is opened after start, before the stage menu opens. Two Next steps reach it and
        // hide Next, and two Last steps return to level 1 and hide Last.
        GameData.level3 = true;
        Click<MainMenu>("StartButtonOnClick");
        StageMenu stage = Find<StageMenu>();

        Assert.True(stage.nextButton.activeSelf);
        Click<StageMenu>("NextButton");
        Click<StageMenu>("NextButton");
        Assert.Equal("Level 3 Image", stage.levelButton.GetComponent<Image>().sprite.name);
        Assert.True(stage.level3Name.activeSelf);
        Assert.False(stage.level1Name.activeSelf);
        Assert.False(stage.nextButton.activeSelf);
        Assert.True(stage.lastButton.activeSelf);

        Click<StageMenu>("LastButton");
        Click<StageMenu>("LastButton");
        Assert.False(stage.lastButton.activeSelf);
        Assert.Equal("Level 1 Image", stage.levelButton.GetComponent<Image>().sprite.name);

        Click<StageMenu>("Back");
        Assert.True(stage.menuPanel.activeSelf);
        Assert.False(stage.stagePanel.activeSelf);
    }

    // Job 5: settings menu

    [Fact]
    public void LanguageSwitchesTextsAndDropdownCaptions()
    {
        StartTitle();
        Click<MainMenu>("SettingButtonOnClick");
        SettingMenu setting = Find<SettingMenu>();

        // Index 1 is checked against English captions. Two frames pass before the texts and
        // dropdown options are read.
        setting.languageDropDown.value = 1;
        Host.Step(Frame);
        Host.Step(Frame);

        Assert.Equal(1, SettingData.language);
        Assert.Equal("Resolution", Named("Resolution Text").GetComponent<Text>().text);
        Assert.Equal("Full Screen", setting.screenModeDropDown.transform.Find("Label").GetComponent<Text>().text);
        Assert.Equal("Hard", setting.difficultyDropDown.options[2].text);
    }

    [Fact]
    public void AResolutionPreviewRevertsAfterTenSecondsUnlessConfirmed()
    {
        StartTitle();
        Click<MainMenu>("SettingButtonOnClick");
        SettingMenu setting = Find<SettingMenu>();
        Assert.Equal(1920, Screen.width);

        // Index 2 previews 1280×720 at once and shows the confirm text. With no answer, the
        // countdown shows 1 at 9.5 s, and by 10.1 s the width is back at 1920 and the saved index
        // is still 8.
        setting.resolutionDropDown.value = 2;
        Host.Step(Frame);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
        Assert.True(setting.confirmPreviewText.activeSelf);
        Host.Run(9.5f);
        Assert.Equal(1280, Screen.width);
        Assert.Equal("1", setting.confirmCountdownText.GetComponent<Text>().text);
        Host.Run(0.6f);
        Assert.Equal(1920, Screen.width);
        Assert.Equal(8, SettingData.resolution);
        Assert.False(setting.confirmPanel.activeSelf);

        // Screen mode 3 previews Windowed. Cancel restores ExclusiveFullScreen and resets the
        // dropdown to 0.
        setting.screenModeDropDown.value = 3;
        Host.Step(Frame);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Click<SettingMenu>("Cancel");
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
        Assert.Equal(0, setting.screenModeDropDown.value);

        // A second change within the countdown replaces it, so Confirm keeps both.
        setting.screenModeDropDown.value = 3;
        // The resolution change comes 5 s into the screen-mode countdown. After Confirm and 11
        // more seconds, both the 800 width and Windowed remain.
        Host.Run(5);
        setting.resolutionDropDown.value = 0;
        Host.Step(Frame);
        Click<SettingMenu>("Confirm");
        Host.Run(11);
        Assert.Equal(800, Screen.width);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(0, SettingData.resolution);
    }

    [Fact]
    public void ApplySavesDefaultRestoresBackDropsEditsAndDeleteResetsProgress()
    {
        StartTitle();
        Click<MainMenu>("SettingButtonOnClick");
        SettingMenu setting = Find<SettingMenu>();

        // A slider change reaches SettingData at once, and Apply with Confirm keeps it. Back after
        // an unapplied change restores bgm 5 in both the data and the slider.
        setting.masterVolumeSlider.value = 8;
        Host.Step(Frame);
        Assert.Equal(8f, SettingData.masterVolume);
        Click<SettingMenu>("Apply");
        Click<SettingMenu>("Confirm");

        setting.bgmVolumeSlider.value = 1;
        Host.Step(Frame);
        Click<SettingMenu>("Back");
        Assert.Equal(5f, SettingData.bgmVolume);
        Assert.Equal(8f, SettingData.masterVolume);
        Assert.Equal(5f, setting.bgmVolumeSlider.value);

        Click<MainMenu>("SettingButtonOnClick");
        // Default, then Confirm, puts master back to 5 in the data and the slider.
        Click<SettingMenu>("Default");
        Click<SettingMenu>("Confirm");
        Assert.Equal(5f, SettingData.masterVolume);
        Assert.Equal(5f, setting.masterVolumeSlider.value);

        GameData.level2 = true;
        // Delete needs Confirm. Cancel leaves level 2 open, while Confirm closes it and hides the
        // confirm panel.
        Click<SettingMenu>("Delete");
        Click<SettingMenu>("Cancel");
        Assert.True(GameData.level2);
        Click<SettingMenu>("Delete");
        Click<SettingMenu>("Confirm");
        Assert.False(GameData.level2);
        Assert.False(setting.confirmPanel.activeSelf);
    }

    // Job 6: gallery

    [Fact]
    public void GalleryUnlocksButtonsPlaysClipsAndFadesBack()
    {
        // cg[3] is cleared before start and set only afterwards. The gallery is therefore expected
        // to read it when the panel opens, not at start.
        GameData.cg[3] = false;
        StartTitle();
        GameData.cg[3] = true;
        Click<MainMenu>("GalleryButtonOnClick");
        Host.Run(1.1f);
        GalleryMenu gallery = Find<GalleryMenu>();

        // An unlocked button is interactable with ColorTint. A locked one is not interactable and
        // uses SpriteSwap.
        Assert.True(gallery.cgButton[3].GetComponent<Button>().interactable);
        Assert.Equal(Selectable.Transition.ColorTint, gallery.cgButton[3].GetComponent<Button>().transition);
        Assert.False(gallery.cgButton[0].GetComponent<Button>().interactable);
        Assert.Equal(Selectable.Transition.SpriteSwap, gallery.cgButton[0].GetComponent<Button>().transition);

        // CG3 picks the clip and CG plays it: the player shows CG_3 and hides the buttons.
        // Clicking the player closes it and shows Back.
        Click<GalleryMenu>("CG3");
        Click<GalleryMenu>("CG");
        Assert.Equal("CG_3", gallery.cgPlayer.GetComponent<VideoPlayer>().clip.name);
        Assert.True(gallery.cgPlayer.activeSelf);
        Assert.False(gallery.cgButtonPanel.activeSelf);
        Click<GalleryMenu>("CGPlayer");
        Assert.False(gallery.cgPlayer.activeSelf);
        Assert.True(gallery.backButton.activeSelf);

        // Back fades for about a second, returns to the main menu and leaves the menu music
        // playing.
        Click<GalleryMenu>("Back");
        Host.Run(1.1f);
        Assert.True(gallery.menuPanel.activeSelf);
        Assert.False(gallery.galleryPanel.activeSelf);
        AudioSource music = Find<BGMController>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("BGM Menu", music.clip.name);
    }

    // Job 7: music, sound volume and fades

    [Fact]
    public void MusicFollowsTheVolumesAndFadesOverOneSecondOfRealTime()
    {
        StartTitle();
        AudioSource music = Find<BGMController>().GetComponent<AudioSource>();
        // The expected values match master/10 × other/10: 0.8 × 0.5 = 0.4 for the music and 0.8 ×
        // 0.3 = 0.24 for AudioListener.
        SettingData.masterVolume = 8;
        SettingData.bgmVolume = 5;
        SettingData.sfxVolume = 3;
        Host.Step(Frame);
        Assert.Equal(0.4f, music.volume, 3);
        Assert.Equal(0.24f, AudioListener.volume, 3);

        // With timeScale at 0 the fade still runs: about 0.2 half-way, and the music stopped after
        // 1.1 s.
        Time.timeScale = 0;
        BGMController.FadeOut();
        Host.Run(0.5f);
        Assert.Equal(0.2f, music.volume, 1);
        Host.Run(0.6f);
        Assert.False(music.isPlaying);

        // Fade in restarts the music and brings it back to 0.4 within 1.1 s.
        BGMController.FadeIn();
        Host.Run(1.1f);
        Assert.True(music.isPlaying);
        Assert.Equal(0.4f, music.volume, 3);

        // A fade in asked during a fade out takes over, and a later fade out still runs.
        BGMController.FadeOut();
        Host.Run(0.5f);
        BGMController.FadeIn();
        Host.Run(1.1f);
        Assert.Equal(0.4f, music.volume, 3);
        BGMController.FadeOut();
        Host.Run(1.1f);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void ScreenFadesRunInUnscaledTimeWhilePaused()
    {
        StartTitle();
        Animator animator = Find<ColorScreenController>().GetComponent<Animator>();

        // At timeScale 0 the screen animator switches to UnscaledTime and passes 0.4 of the fade
        // in half a second. Once time is back at 1 it returns to Normal.
        Time.timeScale = 0;
        ColorScreenController.FadeIn();
        Host.Run(0.5f);
        Assert.Equal(AnimatorUpdateMode.UnscaledTime, animator.updateMode);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Color Screen_Fade In"));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.4f);

        Time.timeScale = 1;
        Host.Step(Frame);
        Assert.Equal(AnimatorUpdateMode.Normal, animator.updateMode);
    }
}
