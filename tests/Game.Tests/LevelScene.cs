/*
 * Stands up level scenes in memory for the level tests. AddScenes registers a key prefab, sixteen
 * cutscene clips and a builder for each scene name in TitleScene.scenes: the menu uses
 * TitleScene.Build, non-demo level names construct a LevelScene and publish it in current, and
 * every other name loads an empty scene. The constructor builds the music, camera, floor, player,
 * HUD and menus, then the level objects, and for "Level 1" or "Level 3" a data component whose
 * arrays hold those objects. AddScenes must run before any level loads, because the constructor
 * and FrontDoor read keyPrefab, which only KeyPrefab sets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// A level scene as the editor would hold it: progress and settings data, colour screen, music,
/// level event, camera, floor, the player, the HUD, pause and game over menus, the level's data
/// with its arrays (an enemy, a pair of front doors, a key item, a checkpoint, a music trigger, a
/// crate) and the exit. Triggers sit on layer 2, which the player's layer meets and no ground or
/// wall cast looks at. The scenes are registered in build order; the title scene is the start's.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// Public, so tests reach each object directly instead of searching the scene.
    /// </summary>
    public PlayerController player;
    public BGMController bgm;
    public PauseMenu pause;
    public GameOverMenu gameOver;
    public GameObject enemy, door, key, checkPoint, trigger, crate, exit, caption, hud;

    /// <summary>
    /// Replaced on every level load; tests compare references to tell whether a reload happened.
    /// </summary>
    public static LevelScene current;

    public static void AddScenes()
    {
        // Registers the prefab under the path tests use to fill PlayerItem slots, and sets
        // keyPrefab along the way.
        Resources.Add("Prefabs/Key", KeyPrefab());
        // Clips CG_0 to CG_15, so any cutscene index from 0 to 15 resolves, e.g. cg = 5 gives
        // "Video/CG/CG_5".
        for (int i = 0; i < 16; i++)
        {
            Resources.Add("Video/CG/CG_" + i, new VideoClip("CG_" + i));
        }
        foreach (string scene in TitleScene.scenes)
        {
            if (scene == "Menu")
            {
                SceneManager.AddScene(scene, TitleScene.Build);
            }
            else if (scene.StartsWith("Level ") && !scene.EndsWith("Demo"))
            {
                // Each foreach iteration has its own variable in C#, so each lambda builds the
                // scene it was registered under.
                SceneManager.AddScene(scene, () => current = new LevelScene(scene));
            }
            else
            {
                // Scenes such as the opening, ending and credits load empty; tests add the objects
                // they need.
                SceneManager.AddScene(scene, () => { });
            }
        }
    }

    /// <summary>
    /// Static, so one prefab serves every LevelScene; it stays null until AddScenes has run.
    /// </summary>
    static GameObject keyPrefab;

    static GameObject KeyPrefab()
    {
        keyPrefab = Host.Prefab("Key");
        // The HUD test reads this sprite's name, "Key", back from the first item slot.
        keyPrefab.AddComponent<Item>().sprite = new Sprite("Key", new Rect(0, 0, 64, 32));
        return keyPrefab;
    }

    LevelScene(string scene)
    {
        // The checkpoint test expects ChangeMusic(2) to select the third track listed, "BGM Calm".
        bgm = TitleScene.Core("BGM Stage", "BGM Boss", "BGM Calm");
        // Kept as a GameObject because the level data's bgm field takes one.
        GameObject music = bgm.gameObject;
        new GameObject("Level Event").AddComponent<LevelEvent>();
        new GameObject("Main Camera").AddComponent<CameraController>();

        Build.Box("Ground", new Vector2(0, 0), new Vector2(200, 1));
        player = Build.Player(new Vector2(0, 1.5f));

        // HUD
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        hud = TitleScene.Child("HUD", canvas);
        // Bars are 300 wide; the HUD test expects HP 50 to give 150, i.e. 3 units per point.
        TitleScene.Child("HP Bar", hud).AddComponent<HPUI>().GetComponent<RectTransform>().sizeDelta = new Vector2(300, 20);
        TitleScene.Child("SP Bar", hud).AddComponent<SPUI>().GetComponent<RectTransform>().sizeDelta = new Vector2(300, 20);
        TitleScene.Child("Ammo", hud).AddComponent<Text>().gameObject.AddComponent<AmmoUI>();
        ItemColumn column = TitleScene.Child("Item Column", hud).AddComponent<ItemColumn>();
        // Four slots; the HUD test expects a single held item to show in the first.
        column.item = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            column.item[i] = TitleScene.Panel("Item " + i, column.gameObject, false);
        }
        caption = TitleScene.Child("Caption", hud);
        caption.AddComponent<Text>();
        caption.AddComponent<Caption>();

        // Pause menu with the settings panel
        GameObject pauseObject = TitleScene.Child("Pause Menu", canvas);
        pauseObject.AddComponent<AudioSource>();
        pause = pauseObject.AddComponent<PauseMenu>();
        pause.pausePanel = TitleScene.Panel("Pause Panel", canvas, false);
        pause.confilmPanel = TitleScene.Panel("Pause Confirm Panel", canvas, false);
        // Each label holds four language variants of its text.
        pause.retryConfilmText = TitleScene.Label("Retry Text", pause.confilmPanel, "リトライしますか？", "Retry?", "要重試嗎？", "要重试吗？").gameObject;
        pause.quitConfilmText = TitleScene.Label("Quit Text", pause.confilmPanel, "終了しますか？", "Quit?", "要離開嗎？", "要退出吗？").gameObject;
        // Both confirm texts start hidden; Retry or Quit decides which one shows.
        pause.retryConfilmText.SetActive(false);
        pause.quitConfilmText.SetActive(false);
        canvas.AddComponent<AudioSource>();
        // The settings panel is built with the pause panel as its parent screen, which its Back
        // button returns to.
        pause.settingPanel = TitleScene.Settings(canvas, pause.pausePanel).settingPanel;

        // Game over menu
        GameObject gameOverObject = TitleScene.Child("Game Over Menu", canvas);
        gameOverObject.AddComponent<AudioSource>();
        gameOver = gameOverObject.AddComponent<GameOverMenu>();
        gameOver.gameOver = TitleScene.Panel("Game Over Panel", canvas, false);
        gameOver.confilmPanel = TitleScene.Panel("Game Over Confirm Panel", canvas, false);
        gameOver.cgPlayer = TitleScene.Child("CG Player", gameOver.gameOver);
        // The game over test reads this player's clip name to check which cutscene was chosen.
        gameOver.cgPlayer.AddComponent<VideoPlayer>().targetTexture = new RenderTexture();

        // What the level's data saves
        enemy = Build.Enemy<Enemy1>("Enemy 1", new Vector2(60, 1.5f), 100).gameObject;
        door = FrontDoor("Door A", new Vector2(20, 2));
        GameObject other = FrontDoor("Door B", new Vector2(80, 2));
        // The doors link to each other and both start locked. The checkpoint test unlocks only
        // Door A and expects Door B still locked after a reload, so each door keeps its own lock
        // state.
        door.GetComponent<FrontDoor>().door = other;
        other.GetComponent<FrontDoor>().door = door;
        // Layer 2 with the final true argument marks this as a trigger, like the checkpoint, music
        // trigger, exit and doors.
        key = Build.Box("Key", new Vector2(10, 1), new Vector2(1, 1), 2, "Untagged", true);
        key.AddComponent<Item>().sprite = keyPrefab.GetComponent<Item>().sprite;
        // At x = 30, so Walk(30) lands inside it. It records the scene name for its save.
        checkPoint = Build.Box("Check Point", new Vector2(30, 3), new Vector2(1, 6), 2, "Untagged", true);
        checkPoint.AddComponent<CheckPoint>().scene = scene;
        trigger = Build.Box("BGM Trigger", new Vector2(40, 3), new Vector2(1, 6), 2, "Untagged", true);
        trigger.AddComponent<TriggerBGM>().function = TriggerBGM.Orientation.FadeOut;
        // A solid box rather than a trigger; tests move it to check that positions are saved.
        crate = Build.Box("Crate", new Vector2(50, 1), new Vector2(1, 1));
        // Spans x 89 to 91, so Walk(89) stands inside it.
        exit = Build.Box("Exit", new Vector2(90, 3), new Vector2(2, 6), 2, "Untagged", true);
        exit.AddComponent<AudioSource>();
        exit.AddComponent<Exit>().scene = scene;

        GameObject data = new GameObject("Level Data");
        // Only these two level names get a data component. Level3Data also needs its groove array,
        // given here as empty.
        switch (scene)
        {
            case "Level 1":
                Level1Data level1 = data.AddComponent<Level1Data>();
                level1.player = player.gameObject;
                level1.bgm = music;
                level1.enemy = new[] { enemy };
                level1.Door = new[] { door, other };
                level1.item = new[] { key };
                level1.checkPoint = new[] { checkPoint };
                level1.trigger = new[] { trigger };
                level1.objects = new[] { crate };
                break;
            case "Level 3":
                Level3Data level3 = data.AddComponent<Level3Data>();
                level3.player = player.gameObject;
                level3.bgm = music;
                level3.enemy = new[] { enemy };
                level3.Door = new[] { door, other };
                level3.item = new[] { key };
                level3.checkPoint = new[] { checkPoint };
                level3.trigger = new[] { trigger };
                level3.objects = new[] { crate };
                level3.groove = new GameObject[0];
                break;
        }
    }

    /// <summary>
    /// Door clips are listed as locked, unlock, open and close sounds, and the key prefab is the
    /// item that unlocks the door.
    /// </summary>
    GameObject FrontDoor(string name, Vector2 position)
    {
        GameObject front = Build.Box(name, position, new Vector2(2, 3), 2, "Untagged", true);
        front.AddComponent<AudioSource>();
        FrontDoor frontDoor = front.AddComponent<FrontDoor>();
        frontDoor.audioClip = new[] { new AudioClip("Locked"), new AudioClip("Unlock"), new AudioClip("Open"), new AudioClip("Close") };
        frontDoor.item = keyPrefab;
        frontDoor.isLock = true;
        return front;
    }
}
