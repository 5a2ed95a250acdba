/*
 * Runs level scenes through HUD, camera, pause, game over, saving and scene flow. StartLevel
 * registers every scene, loads one, steps once and keeps LevelScene.current. After any reload a
 * test reads current again, because the old objects belong to the scene that was replaced.
 * FadedOut brings the level to the state pause needs, and Walk teleports the player and gives
 * triggers 0.1 s to react. Timed steps are checked on both sides of each delay, e.g. 2.9 s and
 * then 3.1 s around a 3 s load.
 */
using System.IO;
using Assets.Scripts.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// Jobs 11–16: HUD, camera, pause, game over, level saves and level flow, in level scenes built as
/// the real ones would be.
/// </summary>
public class LevelTests : Scene
{
    /// <summary>
    /// The scene under test; replaced whenever a test reloads.
    /// </summary>
    LevelScene level;

    void StartLevel(string scene)
    {
        LevelScene.AddScenes();
        SceneManager.Load(scene);
        // One step lets the new scene's scripts run once before the test reads anything.
        Host.Step(Frame);
        level = LevelScene.current;
    }

    /// <summary>
    /// LevelEvent lifts the colour screen after 1 s; the end of the fade clip sends its event.
    /// </summary>
    void FadedOut()
    {
        // 1.1 s is just past the one-second delay.
        Host.Run(1.1f);
        // The fade's end is reported only by this clip event, so the test fires it directly.
        Host.Call(Find<ColorScreenController>(), "AnimationEventFadeOut2");
    }

    void Walk(float x)
    {
        // y = 1.5 keeps the player standing on the floor at any x.
        level.player.transform.position = new Vector2(x, 1.5f);
        Host.Run(0.1f);
    }

    string SavePath(string file)
    {
        // Save files sit under dataPath in a "Save" folder, e.g. "level1.save".
        return Path.Combine(dataPath, "Save", file);
    }

    // Job 11: HUD

    [Fact]
    public void TheHudFollowsHealthStaminaAmmoItemsAndCaptions()
    {
        StartLevel("Level 1");
        level.player.GetComponent<HPController>().hp = 50;
        level.player.sp = 25;
        level.player.ammo = 12;
        Host.Run(1);

        // 50 HP at 3 units per point gives 150.
        Assert.Equal(150f, Named("HP Bar").GetComponent<RectTransform>().sizeDelta.x, 0);
        // SP can change during the second, so the bound is read from the current value. The bar
        // may trail up to 10 short, e.g. 65 to 75 for 25.
        Assert.InRange(Named("SP Bar").GetComponent<RectTransform>().sizeDelta.x, level.player.sp * 3 - 10, level.player.sp * 3);
        // Ammo shows as current over a maximum of 30.
        Assert.Equal("12/30", Named("Ammo").GetComponent<Text>().text);

        // The key goes into item slot 1, yet the HUD must show it in slot 0 and leave slot 1
        // hidden, so held items fill the column from the front.
        level.player.GetComponent<PlayerItem>().item[1] = Resources.Load<GameObject>("Prefabs/Key");
        Host.Step(Frame);
        Host.Step(Frame);
        GameObject slot = Named("Item 0");
        Assert.True(slot.activeSelf);
        Assert.Equal("Key", slot.GetComponent<Image>().sprite.name);
        // 200 by 100 keeps the 2:1 ratio of the 64 by 32 sprite.
        Assert.Equal(new Vector2(200, 100), slot.GetComponent<RectTransform>().sizeDelta);
        Assert.False(Named("Item 1").activeSelf);

        // The sign spans x 4 to 6; Walk(4) enters it and Walk(12) leaves it.
        GameObject sign = Build.Box("Sign", new Vector2(5, 3), new Vector2(2, 6), 2, "Untagged", true);
        sign.AddComponent<Text>().text = "Press Q to pick up";
        sign.AddComponent<TriggerCaption>();
        GameObject icon = Build.Child("Icon", sign, Vector2.zero);
        sign.AddComponent<interactiveIcon>();
        Host.Step(Frame);
        Assert.False(icon.activeSelf);
        Walk(4);
        Assert.True(icon.activeSelf);
        Assert.Equal("Press Q to pick up", level.caption.GetComponent<Text>().text);
        Walk(12);
        // Leaving the sign clears the caption to null rather than to an empty string.
        Assert.Null(level.caption.GetComponent<Text>().text);
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void UiBoxesKeepTheirReferenceRatioWithTheScreen()
    {
        StartLevel("Level 1");
        ReTranform fill = TitleScene.Child("Picture", level.hud).AddComponent<ReTranform>();
        fill.referenceResolution = new Vector2(1920, 1080);
        fill.referenceSize = new Vector2(960, 540);
        fill.isFill = true;
        ReTranform width = TitleScene.Child("Frame", level.hud).AddComponent<ReTranform>();
        width.referenceResolution = new Vector2(1920, 1080);
        width.referenceSize = new Vector2(960, 540);
        // The screen is 1440 wide against a 1920 reference, a ratio of 0.75.
        Screen.SetResolution(1440, 1080, FullScreenMode.Windowed);
        Host.Step(Frame);
        Host.Step(Frame);

        // The fill box keeps its reference size of 960 by 540.
        Assert.Equal(new Vector2(960, 540), fill.GetComponent<RectTransform>().sizeDelta);
        // The other box scales by width: 960 × 0.75 = 720 and 540 × 0.75 = 405.
        Assert.Equal(new Vector2(720, 405), width.GetComponent<RectTransform>().sizeDelta);
    }

    // Job 12: camera

    [Fact]
    public void TheCameraFollowsLooksWithinItsClampShakesAndHoldsStillOnceDead()
    {
        StartLevel("Level 1");
        Transform camera = Find<CameraController>().transform;
        Host.Run(2);
        // With the player at (0, 1.5), the camera rests 4 above it at z = -1.
        Assert.Equal(new Vector3(0, 5.5f, -1), camera.position);

        Input.SetAxis("Mouse X", 100);
        Host.Run(2);
        Input.SetAxis("Mouse X", 0);
        // Two seconds of mouse input end at x = 12, so the look offset stops at a limit instead of
        // growing with the input.
        Assert.Equal(12f, camera.position.x, 1);
        Input.Press("down");
        Host.Run(4);
        Input.Release("down");
        // Holding down for 4 s settles 8 below the resting 5.5.
        Assert.Equal(-2.5f, camera.position.y, 1);

        CameraController.CameraShake(1, 0.5f);
        Host.Run(0.2f);
        // Mid-shake, y must differ from -2.5 at two decimals; a second later it has returned.
        Assert.NotEqual(-2.5f, camera.position.y, 2);
        Host.Run(1);
        Assert.Equal(-2.5f, camera.position.y, 1);

        level.player.GetComponent<HPController>().hp = 0;
        Host.Step(Frame);
        Vector3 still = camera.position;
        // After death the camera ignores the player moving to 30.
        level.player.transform.position = new Vector2(30, 1.5f);
        Host.Run(1);
        Assert.Equal(still.x, camera.position.x, 1);
        Assert.Equal(still.y, camera.position.y, 1);
    }

    // Job 13: pause

    [Fact]
    public void EscapePausesOnlyOnceTheScreenHasFadedOutAndResumes()
    {
        StartLevel("Level 1");
        // Before the fade has finished, escape does not open the pause panel.
        Key("escape");
        Assert.False(level.pause.pausePanel.activeSelf);

        FadedOut();
        Key("escape");
        Assert.True(level.pause.pausePanel.activeSelf);
        // Pause sets the time scale to 0, mutes listeners and sets the static flag.
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.True(PauseMenu.isPause);
        Key("escape");
        Assert.False(level.pause.pausePanel.activeSelf);
        Assert.Equal(1, Time.timeScale);

        Key("escape");
        Click<PauseMenu>("Resume");
        Assert.False(PauseMenu.isPause);
        Assert.Equal(1, Time.timeScale);

        // Settings up: escape does nothing; Back returns to the pause panel.
        Key("escape");
        Click<PauseMenu>("Setting");
        // With settings open, escape is ignored and the settings panel stays up.
        Key("escape");
        Assert.True(level.pause.settingPanel.activeSelf);
        Click<SettingMenu>("Back");
        Assert.True(level.pause.pausePanel.activeSelf);
    }

    [Fact]
    public void RetryReloadsTheLevelAsContinueAndQuitLoadsTheMenuAfterThreeRealSeconds()
    {
        StartLevel("Level 1");
        FadedOut();
        Key("escape");
        Click<PauseMenu>("Retry");
        Click<PauseMenu>("Cancel");
        Assert.False(level.pause.confilmPanel.activeSelf);

        Click<PauseMenu>("Retry");
        Click<PauseMenu>("Confilm");
        // Confirming Retry marks the reload as a continue before any scene changes.
        Assert.Equal("Continue", GameData.levelStatus);
        LevelScene before = level;
        // The game stays paused at time scale 0, so the 3 s delay counts real time; the old scene
        // survives 2.9 s and is gone by 3.1 s.
        Host.Run(2.9f);
        Assert.Same(before, LevelScene.current);
        Host.Run(0.2f);
        Assert.NotSame(before, LevelScene.current);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        // The reloaded level runs unpaused again.
        Assert.Equal(1, Time.timeScale);

        level = LevelScene.current;
        FadedOut();
        Key("escape");
        Click<PauseMenu>("Quit");
        Click<PauseMenu>("Confilm");
        Host.Run(3.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    // Job 14: game over

    [Fact]
    public void DeathUnlocksItsCutsceneThenShowsGameOverAndContinueReloads()
    {
        StartLevel("Level 1");
        level.player.GetComponent<CG>().cg = 5;
        level.player.GetComponent<HPController>().hp = 0;
        Host.Step(Frame);
        Assert.True(GameOverMenu.isGameOver);
        // Death unlocks cutscene 5 in memory and writes it to disk. Clearing the flag and loading
        // brings it back.
        Assert.True(GameData.cg[5]);
        GameData.cg[5] = false;
        GameData.Load();
        Assert.True(GameData.cg[5]);
        Assert.Equal("CG_5", level.gameOver.cgPlayer.GetComponent<VideoPlayer>().clip.name);

        // With the time scale at 0, the panel still appears between 5.9 and 6.1 s, so the 6 s
        // delay runs on real time.
        Time.timeScale = 0;
        Host.Run(5.9f);
        Assert.False(level.gameOver.gameOver.activeSelf);
        Host.Run(0.2f);
        Assert.True(level.gameOver.gameOver.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // Escape does nothing during game over.
        Host.Call(Find<ColorScreenController>(), "AnimationEventFadeOut2");
        Key("escape");
        Assert.False(level.pause.pausePanel.activeSelf);

        Click<GameOverMenu>("Quit");
        Click<GameOverMenu>("Cancel");
        Assert.False(level.gameOver.confilmPanel.activeSelf);
        Click<GameOverMenu>("Continue");
        Host.Run(3.1f);
        Host.Step(Frame);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        // "Level 1" sits at index 2 in the registered build order.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Continue", GameData.levelStatus);
        // The static game over flag is cleared by the reload.
        Assert.False(GameOverMenu.isGameOver);
    }

    [Fact]
    public void GameOverQuitConfirmLoadsTheMenu()
    {
        StartLevel("Level 1");
        level.player.GetComponent<HPController>().hp = 0;
        Host.Run(6.1f);
        Click<GameOverMenu>("Quit");
        Click<GameOverMenu>("Confilm");
        // Once Quit is confirmed, Cancel no longer hides the confirm panel, and the menu loads
        // after 3 s.
        Click<GameOverMenu>("Cancel");
        Assert.True(level.gameOver.confilmPanel.activeSelf);
        Host.Run(3.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    // Job 15: level progress and checkpoints

    [Theory]
    [InlineData("Level 1", "level1.save")]
    [InlineData("Level 3", "level3.save")]
    public void ACheckpointSavesTheLevelAndContinueRestoresIt(string scene, string file)
    {
        StartLevel(scene);
        // Starting a level writes its save file at once.
        Assert.True(File.Exists(SavePath(file)));

        // Each line changes one kind of saved state, and each is checked after the reload.
        level.player.GetComponent<PlayerItem>().item[0] = Resources.Load<GameObject>("Prefabs/Key");
        level.key.SetActive(false);
        level.enemy.SetActive(false);
        level.door.GetComponent<FrontDoor>().isLock = false;
        level.trigger.SetActive(false);
        level.crate.transform.position = new Vector2(55, 1);
        BGMController.ChangeMusic(2);
        Host.Step(Frame);
        Walk(30);
        // Touching the checkpoint saves and hides it.
        Assert.False(level.checkPoint.activeSelf);

        GameData.levelStatus = "Continue";
        GameData.Save();
        SceneManager.Load(scene);
        Host.Step(Frame);
        level = LevelScene.current;

        Assert.Equal(30f, level.player.transform.position.x, 1);
        Assert.Equal("Key", level.player.GetComponent<PlayerItem>().item[0].name);
        Assert.False(level.key.activeSelf);
        Assert.False(level.enemy.activeSelf);
        Assert.False(level.door.GetComponent<FrontDoor>().isLock);
        // Door B stays locked, so only the door that was changed carries its unlock.
        Assert.True(level.door.GetComponent<FrontDoor>().door.GetComponent<FrontDoor>().isLock);
        Assert.False(level.trigger.activeSelf);
        Assert.False(level.checkPoint.activeSelf);
        Assert.Equal(55f, level.crate.transform.position.x);
        Assert.Equal("BGM Calm", level.bgm.GetComponent<AudioSource>().clip.name);

        // A checkpoint after Continue saves the track that plays.
        level.checkPoint.SetActive(true);
        Walk(30);
        SceneManager.Load(scene);
        Host.Step(Frame);
        Assert.Equal("BGM Calm", LevelScene.current.bgm.GetComponent<AudioSource>().clip.name);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void NewGameOverwritesTheSaveAndASaveFromAnotherLayoutIsReported()
    {
        StartLevel("Level 1");
        Walk(30);
        // With "New Game" the reload ignores the level save: the player starts at x = 0 and the
        // checkpoint is back.
        GameData.levelStatus = "New Game";
        GameData.Save();
        SceneManager.Load("Level 1");
        Host.Step(Frame);
        Assert.Equal(0f, LevelScene.current.player.transform.position.x, 1);
        Assert.True(LevelScene.current.checkPoint.activeSelf);

        // A save written with fewer enemies than this layout holds.
        LevelScene.current.enemy.SetActive(false);
        Level1Data data = Find<Level1Data>();
        data.enemy = new GameObject[0];
        // The save now lists zero enemies, while the scene built on reload has one.
        Level1Data.Save();
        GameData.levelStatus = "Continue";
        GameData.Save();
        SceneManager.Load("Level 1");
        Host.Step(Frame);
        // Restoring indexes past the saved enemy array; the host records the
        // IndexOutOfRangeException instead of letting it escape.
        Assert.Contains(Host.errors, e => e is System.IndexOutOfRangeException);
    }

    // Job 16: level flow

    [Fact]
    public void LevelStartUnpausesHidesTheCursorIgnoresLayerPairsAndFadesOutAfterOneSecond()
    {
        // Paused time and muted audio are set beforehand, so the assertions below show that the
        // level start resets them.
        Time.timeScale = 0;
        AudioListener.pause = true;
        StartLevel("Level 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.False(Cursor.visible);
        Animator screen = Find<ColorScreenController>().GetComponent<Animator>();
        Host.Run(0.9f);
        // The fade-out state begins between 0.9 and 1.1 s after the start.
        Assert.False(screen.GetCurrentAnimatorStateInfo(0).IsName("Color Screen_Fade Out"));
        Host.Run(0.2f);
        Assert.True(screen.GetCurrentAnimatorStateInfo(0).IsName("Color Screen_Fade Out"));

        // The player (layer 8) passes through an enemy body (layer 9) standing in its way.
        GameObject block = Build.Box("Block", new Vector2(3, 1.5f), new Vector2(1, 2), 9);
        Build.Body(block).bodyType = RigidbodyType2D.Kinematic;
        Input.Press("d");
        Host.Run(2);
        Input.Release("d");
        // Passing x = 4 means the player went through the block, because the start ignores
        // collisions between layers 8 and 9.
        Assert.True(level.player.transform.position.x > 4);
    }

    [Fact]
    public void ExitWithQUnlocksTheNextLevelSavesAndLoadsItAfterThreeSeconds()
    {
        StartLevel("Level 1");
        Walk(89);
        Key("q");
        // Using the exit unlocks the next level and resets the status to "New Game" at once; the
        // load follows 3 s later.
        Assert.True(GameData.level2);
        Assert.Equal("New Game", GameData.levelStatus);
        Host.Run(2.9f);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Host.Step(Frame);
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);

        // From the last level nothing more unlocks and the ending follows.
        StartLevel("Level 1");
        level.exit.GetComponent<Exit>().scene = "Level 5";
        Walk(89);
        Key("q");
        Host.Run(3.2f);
        // Exiting from "Level 5" unlocks nothing and loads the ending.
        Assert.False(GameData.level5);
        Assert.Equal("Ending", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OpeningEndingAndCreditEventsLoadTheNextSceneOfTheirChain()
    {
        LevelScene.AddScenes();
        SceneManager.Load("Opening");
        OpeningEvent opening = new GameObject("Opening Event").AddComponent<OpeningEvent>();
        Host.Step(Frame);
        Click<OpeningEvent>("LoadScene");
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);

        SceneManager.Load("Ending");
        new GameObject("Ending Event").AddComponent<EndingEvent>();
        new GameObject("Main Camera").AddComponent<CameraController>();
        Host.Step(Frame);
        Assert.False(Cursor.visible);
        Click<EndingEvent>("LoadScene");
        Assert.Equal("Credit", SceneManager.GetActiveScene().name);

        new GameObject("Credit Event").AddComponent<CreditEvent>();
        Host.Step(Frame);
        Click<CreditEvent>("LoadScene");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        // In a scene outside their chains they load nothing.
        SceneManager.Load("Opening");
        new GameObject("Credit Event").AddComponent<CreditEvent>();
        Host.Step(Frame);
        Click<CreditEvent>("LoadScene");
        Host.Step(Frame);
        Assert.Equal("Opening", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MusicTriggersFadeOnceAmbiencePlaysInsideAndFarObjectsRest()
    {
        StartLevel("Level 1");
        AudioSource music = level.bgm.GetComponent<AudioSource>();
        Walk(40);
        // Crossing the trigger at 40 deactivates it, and the music has stopped 1.1 s later.
        Assert.False(level.trigger.activeSelf);
        Host.Run(1.1f);
        Assert.False(music.isPlaying);

        // The ambience area spans x 55 to 65.
        GameObject ambience = Build.Box("Ambience", new Vector2(60, 3), new Vector2(10, 6), 2, "Untagged", true);
        ambience.AddComponent<AudioSource>().clip = new AudioClip("Wind");
        ambience.AddComponent<Ambience>();
        GameObject far = new GameObject("Far");
        far.transform.position = new Vector2(100, 0);
        // Rest switches off an object that is far from the player; at 58 the player is 42 from it.
        far.AddComponent<Rest>();
        Host.Step(Frame);
        Walk(58);
        Assert.True(ambience.GetComponent<AudioSource>().isPlaying);
        Assert.False(far.activeSelf);
        Walk(70);
        Assert.False(ambience.GetComponent<AudioSource>().isPlaying);

        GameObject effect = new GameObject("Effect");
        effect.AddComponent<AudioSource>();
        AnimationEvent events = effect.AddComponent<AnimationEvent>();
        Host.Step(Frame);
        Host.Call(events, "AnimationEventPlayAudioClip", new AudioClip("Boom"));
        Host.Call(events, "AnimationEventPlayOneShot", new AudioClip("Ping"));
        // Both clips go through the same source and are recorded in the order they were played.
        Assert.Equal(new[] { "Boom", "Ping" }, effect.GetComponent<AudioSource>().played);
        Host.Call(events, "AnimationEventDestoryGameObject");
        Host.Step(Frame);
        // The compare uses Unity's overloaded equality, which reports a destroyed object as null.
        Assert.True(effect == null);
    }
}
