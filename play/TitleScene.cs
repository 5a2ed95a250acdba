/*
 * Builds the title scene "Menu" in code and records the scene list. AddScenes registers every
 * scene name with SceneManager, giving only Menu a builder, and makes 16 CG video clips loadable.
 * Build, run when Menu loads, first creates the data, colour screen, music and listener objects
 * through Core. It then creates a canvas holding the title, stage, gallery and settings panels,
 * filling each menu component's fields directly instead of having scripts find objects. Small
 * helpers create each UI object as a RectTransform child of a parent. Wire records in controls
 * which object each handler name belongs to, and Program.Call checks that map before invoking a
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Plays the Unity editor's part for the title scene "Menu": creates its objects with the game's own
/// components and the values the inspector would hold. Art and sound are blank placeholders.
/// </summary>
public static class TitleScene
{
    /// <summary>
    /// The scenes in build order; only the title scene has objects here, the others load empty.
    /// </summary>
    public static readonly string[] scenes =
    {
        "Menu", "Opening", "Level 1", "Level 2", "Level 3", "Level 4", "Level 5", "Ending", "Credit",
        "Menu Demo", "Opening Demo", "Level 1 Demo", "Credit Demo"
    };

    /// <summary>
    /// The control each UI event handler is wired to, as the inspector would wire it: a user reaches the
    /// handler only while that control is shown and usable.
    /// </summary>
    public static readonly Dictionary<string, GameObject> controls = new Dictionary<string, GameObject>();

    /// <summary>
    /// Program.Main calls this before loading Menu.
    /// </summary>
    public static void AddScenes()
    {
        foreach (string scene in scenes)
        {
            if (scene == "Menu")
            {
                // Build is handed over as Menu's builder rather than called here, so it runs again
                // on every load of Menu.
                SceneManager.AddScene(scene, Build);
            }
            else
            {
                // Every other scene gets an empty builder and loads with no objects.
                SceneManager.AddScene(scene, () => { });
            }
        }
        // Sixteen clips, "Video/CG/CG_0" to "Video/CG/CG_15", one per gallery button.
        // Resources.Load finds them only under exactly these paths.
        for (int i = 0; i < 16; i++)
        {
            Resources.Add("Video/CG/CG_" + i, new VideoClip("CG_" + i));
        }
    }

    public static void Build()
    {
        // Entries from an earlier load would still point at objects that were destroyed with that
        // scene.
        controls.Clear();
        // The title scene has a single music track, "BGM Menu", which Core sets as the starting
        // clip.
        Core("BGM Menu");
        new GameObject("Menu Event").AddComponent<MenuEvent>();

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<AudioSource>();

        // Title menu
        GameObject menuPanel = Panel("Menu Panel", canvas, true);
        // All four menu components live on the canvas object. Each one reaches its panels only
        // through the fields set below.
        MainMenu mainMenu = canvas.AddComponent<MainMenu>();
        mainMenu.menuPanel = menuPanel;
        mainMenu.startButton = MenuButton("Start", menuPanel, "スタート", "Start", "開始", "开始");
        mainMenu.galleryButton = MenuButton("Gallery", menuPanel, "ギャラリー", "Gallery", "畫廊", "画廊");
        mainMenu.settingButton = MenuButton("Setting", menuPanel, "設定", "Setting", "設定", "设置");
        mainMenu.quitButton = MenuButton("Quit", menuPanel, "終了", "Quit", "離開", "退出");
        // The quit confirmation is a sibling of Menu Panel under the canvas, not a child, and
        // starts hidden.
        mainMenu.confirmPanel = Panel("Quit Confirm Panel", canvas, false);
        Label("Quit Text", mainMenu.confirmPanel, "ゲームを終了しますか？", "Quit the game?", "要離開遊戲嗎？", "要退出游戏吗？");

        // Stage select
        GameObject stagePanel = Panel("Level Panel", canvas, false);
        StageMenu stageMenu = canvas.AddComponent<StageMenu>();
        mainMenu.levelPanel = stagePanel;
        stageMenu.menuPanel = menuPanel;
        stageMenu.stagePanel = stagePanel;
        // The level button gets an Image and a Button. The next and last buttons get neither, so
        // for their handlers Program.Call checks only that they are shown, not whether they are
        // interactable.
        stageMenu.levelButton = Child("Level Button", stagePanel);
        stageMenu.levelButton.AddComponent<Image>();
        stageMenu.levelButton.AddComponent<Button>();
        stageMenu.nextButton = Child("Next Button", stagePanel);
        stageMenu.lastButton = Child("Last Button", stagePanel);
        stageMenu.level1Name = Label("Level 1 Name", stagePanel, "ステージ1", "Stage 1", "關卡1", "关卡1").gameObject;
        stageMenu.level2Name = Label("Level 2 Name", stagePanel, "ステージ2", "Stage 2", "關卡2", "关卡2").gameObject;
        stageMenu.level3Name = Label("Level 3 Name", stagePanel, "ステージ3", "Stage 3", "關卡3", "关卡3").gameObject;
        stageMenu.level4Name = Label("Level 4 Name", stagePanel, "ステージ4", "Stage 4", "關卡4", "关卡4").gameObject;
        stageMenu.level5Name = Label("Level 5 Name", stagePanel, "ステージ5", "Stage 5", "關卡5", "关卡5").gameObject;
        // These are blank 1920x1080 sprites; only their names tell them apart in show's "picture"
        // lines.
        stageMenu.level1Image = new Sprite("Level 1 Image", new Rect(0, 0, 1920, 1080));
        stageMenu.level2Image = new Sprite("Level 2 Image", new Rect(0, 0, 1920, 1080));
        stageMenu.level3Image = new Sprite("Level 3 Image", new Rect(0, 0, 1920, 1080));
        stageMenu.level4Image = new Sprite("Level 4 Image", new Rect(0, 0, 1920, 1080));
        stageMenu.level5Image = new Sprite("Level 5 Image", new Rect(0, 0, 1920, 1080));
        // Both panels are children of the stage panel, so they count as shown only while the stage
        // panel is active. Their handlers are refused otherwise.
        stageMenu.DifficultyPanel = Panel("Difficulty Panel", stagePanel, false);
        stageMenu.ConfirmPanel = Panel("Start Confirm Panel", stagePanel, false);
        Label("Start Text", stageMenu.ConfirmPanel, "この難易度で始めますか？", "Start at this difficulty?", "以此難度開始嗎？", "以此难度开始吗？");

        // Gallery
        GameObject galleryPanel = Panel("Gallery Panel", canvas, false);
        GalleryMenu galleryMenu = canvas.AddComponent<GalleryMenu>();
        mainMenu.galleryPanel = galleryPanel;
        galleryMenu.menuPanel = menuPanel;
        galleryMenu.galleryPanel = galleryPanel;
        galleryMenu.cgButtonPanel = Panel("CG Button Panel", galleryPanel, true);
        // Indices 0 to 15, matching the 16 clips registered in AddScenes.
        galleryMenu.cgButton = new GameObject[16];
        for (int i = 0; i < 16; i++)
        {
            galleryMenu.cgButton[i] = Child("CG " + i, galleryMenu.cgButtonPanel);
            galleryMenu.cgButton[i].AddComponent<Image>();
            galleryMenu.cgButton[i].AddComponent<Button>();
        }
        galleryMenu.cgPlayer = Panel("CG Player", galleryPanel, false);
        galleryMenu.cgPlayer.AddComponent<VideoPlayer>().targetTexture = new RenderTexture();
        galleryMenu.backButton = Child("Back Button", galleryPanel);
        galleryMenu.galleryText = Label("Gallery Text", galleryPanel, "ギャラリー", "Gallery", "畫廊", "画廊").gameObject;

        // Settings
        SettingMenu settingMenu = Settings(canvas, menuPanel);
        // MainMenu's reference to the settings panel can only be set once Settings has created it.
        mainMenu.settingPanel = settingMenu.settingPanel;

        // Pointer-enter and click handlers of a button share its control, so both are refused
        // while the button is hidden or not interactable.
        Wire(mainMenu.startButton.gameObject, "MainMenu.StartButtonPointerEnter", "MainMenu.StartButtonOnClick");
        Wire(mainMenu.galleryButton.gameObject, "MainMenu.GalleryButtonPointerEnter", "MainMenu.GalleryButtonOnClick");
        Wire(mainMenu.settingButton.gameObject, "MainMenu.SettingButtonPointerEnter", "MainMenu.SettingButtonOnClick");
        Wire(mainMenu.quitButton.gameObject, "MainMenu.QuitButtonPointerEnter", "MainMenu.QuitButtonOnClick");
        // Both quit confirmation handlers are tied to the panel itself, so they can be called only
        // while it is shown.
        Wire(mainMenu.confirmPanel, "MainMenu.QuitConfirmButtonOnClick", "MainMenu.QuitCancelButtonOnClick");
        Wire(stagePanel, "StageMenu.Back");
        Wire(stageMenu.nextButton, "StageMenu.NextButton");
        Wire(stageMenu.lastButton, "StageMenu.LastButton");
        Wire(stageMenu.levelButton, "StageMenu.LevelButton");
        Wire(stageMenu.DifficultyPanel, "StageMenu.EasyButton", "StageMenu.NormalButton", "StageMenu.HardButton", "StageMenu.DifficultyBack");
        Wire(stageMenu.ConfirmPanel, "StageMenu.Confirm", "StageMenu.Cancel");
        // "GalleryMenu.CG" is tied to the button panel. "GalleryMenu.CG0" to "GalleryMenu.CG15"
        // are tied to their own buttons, so a button made non-interactable blocks its handler.
        // Program.Call splits "GalleryMenu.CG3" into the class and the method "CG3".
        Wire(galleryMenu.cgButtonPanel, "GalleryMenu.CG");
        Wire(galleryMenu.cgPlayer, "GalleryMenu.CGPlayer");
        Wire(galleryMenu.backButton, "GalleryMenu.Back");
        for (int i = 0; i < 16; i++)
        {
            Wire(galleryMenu.cgButton[i], "GalleryMenu.CG" + i);
        }
    }

    /// <summary>
    /// The indexer overwrites, so if a handler is wired twice the later control wins.
    /// </summary>
    static void Wire(GameObject control, params string[] handlers)
    {
        foreach (string handler in handlers)
        {
            controls[handler] = control;
        }
    }

    /// <summary>
    /// The settings panel, shared by the title scene and the levels' pause menu: Back returns to
    /// menuPanel. The canvas holds SettingMenu and the AudioSource it reads.
    /// </summary>
    public static SettingMenu Settings(GameObject canvas, GameObject menuPanel)
    {
        // Sits directly under the canvas, like the other top-level panels, and starts hidden.
        GameObject settingPanel = Panel("Setting Panel", canvas, false);
        SettingMenu settingMenu = canvas.AddComponent<SettingMenu>();
        settingMenu.menuPanel = menuPanel;
        settingMenu.settingPanel = settingPanel;
        Label("Language Text", settingPanel, "言語", "Language", "語言", "语言");
        Label("Screen Mode Text", settingPanel, "画面モード", "Screen Mode", "螢幕模式", "屏幕模式");
        Label("Resolution Text", settingPanel, "解像度", "Resolution", "解析度", "分辨率");
        Label("Difficulty Text", settingPanel, "難易度", "Difficulty", "難度", "难度");
        Label("Camera Speed Text", settingPanel, "カメラ速度", "Camera Speed", "鏡頭速度", "镜头速度");
        Label("Master Volume Text", settingPanel, "マスター音量", "Master Volume", "主音量", "主音量");
        Label("BGM Volume Text", settingPanel, "BGM音量", "BGM Volume", "背景音樂音量", "背景音乐音量");
        Label("SFX Volume Text", settingPanel, "効果音音量", "SFX Volume", "音效音量", "音效音量");
        settingMenu.languageDropDown = Dropdown("Language", settingPanel, "日本語", "English", "繁體中文", "简体中文");
        // Options written "JP|EN|TW|CN" each get a DropdownLanguage. Resolution options contain no
        // '|' and keep their fixed text.
        settingMenu.screenModeDropDown = Dropdown("Screen Mode", settingPanel,
            "フルスクリーン|Full Screen|全螢幕|全屏", "ボーダーレス|Borderless|無邊框|无边框",
            "最大化|Maximized|最大化|最大化", "ウィンドウ|Windowed|視窗|窗口");
        // Nine options, in order: index 0 is 800x600 and index 8 is 1920x1080.
        settingMenu.resolutionDropDown = Dropdown("Resolution", settingPanel,
            "800x600", "1024x768", "1280x720", "1280x800", "1360x768", "1366x768", "1440x900", "1600x900", "1920x1080");
        settingMenu.difficultyDropDown = Dropdown("Difficulty", settingPanel,
            "イージー|Easy|簡單|简单", "ノーマル|Normal|普通|普通", "ハード|Hard|困難|困难");
        // All four sliders span 0 to 10.
        settingMenu.cameraSpeedSlider = Slider("Camera Speed", settingPanel, 0, 10);
        settingMenu.masterVolumeSlider = Slider("Master Volume", settingPanel, 0, 10);
        settingMenu.bgmVolumeSlider = Slider("BGM Volume", settingPanel, 0, 10);
        settingMenu.sfxVolumeSlider = Slider("SFX Volume", settingPanel, 0, 10);
        // The confirmation panel is a sibling of the settings panel under the canvas. Its shown
        // state therefore does not depend on the settings panel being active.
        settingMenu.confirmPanel = Panel("Setting Confirm Panel", canvas, false);
        settingMenu.confirmDeleteText = Label("Delete Text", settingMenu.confirmPanel, "進行状況を削除しますか？", "Delete your progress?", "要刪除進度嗎？", "要删除进度吗？").gameObject;
        settingMenu.confirmDefaultText = Label("Default Text", settingMenu.confirmPanel, "初期設定に戻しますか？", "Restore the default settings?", "要恢復預設設定嗎？", "要恢复默认设置吗？").gameObject;
        settingMenu.confirmApplyText = Label("Apply Text", settingMenu.confirmPanel, "設定を保存しますか？", "Save the settings?", "要儲存設定嗎？", "要保存设置吗？").gameObject;
        settingMenu.confirmPreviewText = Label("Preview Text", settingMenu.confirmPanel, "この画面設定を保持しますか？", "Keep this display setting?", "要保留此螢幕設定嗎？", "要保留此屏幕设置吗？").gameObject;
        // Unlike the other confirmation texts, the countdown gets a Text but no TextLanguage, so
        // nothing here sets its wording per language.
        settingMenu.confirmCountdownText = Child("Countdown Text", settingMenu.confirmPanel);
        settingMenu.confirmCountdownText.AddComponent<Text>();
        // All five texts start hidden inside the hidden confirmation panel.
        settingMenu.confirmDeleteText.SetActive(false);
        settingMenu.confirmDefaultText.SetActive(false);
        settingMenu.confirmApplyText.SetActive(false);
        settingMenu.confirmPreviewText.SetActive(false);
        settingMenu.confirmCountdownText.SetActive(false);

        // Delete, Default, Apply and Back are tied to the settings panel, so they can be called
        // only while it is shown.
        Wire(settingPanel, "SettingMenu.Delete", "SettingMenu.Default", "SettingMenu.Apply", "SettingMenu.Back");
        Wire(settingMenu.confirmPanel, "SettingMenu.Confirm", "SettingMenu.Cancel");
        return settingMenu;
    }

    /// <summary>
    /// What every scene holds first, in this order so that the data is loaded before the scripts
    /// that read it wake: progress and settings data, the colour screen, the music playing the first
    /// of its tracks, and the listener's volume.
    /// </summary>
    public static BGMController Core(params string[] tracks)
    {
        new GameObject("Game Data").AddComponent<GameData>();
        new GameObject("Setting Data").AddComponent<SettingData>();

        GameObject colorScreen = new GameObject("Color Screen");
        colorScreen.AddComponent<Animator>();
        colorScreen.AddComponent<ColorScreenController>();

        GameObject bgm = new GameObject("BGM");
        AudioSource music = bgm.AddComponent<AudioSource>();
        // The music source loops its clip.
        music.loop = true;
        BGMController bgmController = bgm.AddComponent<BGMController>();
        // One AudioClip per track name, in the order given. With no tracks at all, bgm[0] below
        // throws IndexOutOfRangeException.
        bgmController.bgm = System.Array.ConvertAll(tracks, track => new AudioClip(track));
        music.clip = bgmController.bgm[0];

        // The listener and its controller share one object.
        new GameObject("Audio Listener").AddComponent<AudioListener>().gameObject.AddComponent<AudioListenerController>();
        return bgmController;
    }

    public static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // Every UI object gets a RectTransform and is then placed under its parent.
        child.AddComponent<RectTransform>();
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static GameObject Panel(string name, GameObject parent, bool active)
    {
        GameObject panel = Child(name, parent);
        panel.AddComponent<Image>();
        // Components are added before the panel is deactivated, so a panel created hidden still
        // holds its Image.
        panel.SetActive(active);
        return panel;
    }

    /// <summary>
    /// A text that follows the language setting.
    /// </summary>
    public static Text Label(string name, GameObject parent, string jp, string en, string tw, string cn)
    {
        GameObject label = Child(name, parent);
        Text text = label.AddComponent<Text>();
        // The four strings are kept in a TextLanguage. The Text itself is returned, so callers
        // that need the object take .gameObject.
        TextLanguage language = label.AddComponent<TextLanguage>();
        language.JP = jp;
        language.EN = en;
        language.TW = tw;
        language.CN = cn;
        return text;
    }

    /// <summary>
    /// A title menu entry: the Button with its child "Text", which MainMenu colours.
    /// </summary>
    static Button MenuButton(string name, GameObject parent, string jp, string en, string tw, string cn)
    {
        GameObject button = Child(name + " Button", parent);
        button.AddComponent<Image>();
        // The caption child is named "Text", which show recognises and prefixes with the button's
        // name.
        Label("Text", button, jp, en, tw, cn);
        return button.AddComponent<Button>();
    }

    /// <summary>
    /// A dropdown with its caption child "Label"; an option written "JP|EN|TW|CN" gets a DropdownLanguage.
    /// </summary>
    static Dropdown Dropdown(string name, GameObject parent, params string[] options)
    {
        GameObject dropdownObject = Child(name, parent);
        Dropdown dropdown = dropdownObject.AddComponent<Dropdown>();
        // The caption child is named "Label", which show reads for the dropdown line and otherwise
        // skips.
        Text label = Child("Label", dropdownObject).AddComponent<Text>();
        for (int i = 0; i < options.Length; i++)
        {
            // "800x600" splits into one part, so it only becomes plain option text. "Easy" style
            // entries split into four parts and add a DropdownLanguage whose value is the option
            // index. Difficulty thus gets three such components, with values 0, 1 and 2.
            string[] texts = options[i].Split('|');
            // The option text is the first part, so translated options start out in Japanese.
            dropdown.options.Add(new Dropdown.OptionData(texts[0]));
            if (texts.Length == 4)
            {
                DropdownLanguage language = dropdownObject.AddComponent<DropdownLanguage>();
                language.value = i;
                language.JP = texts[0];
                language.EN = texts[1];
                language.TW = texts[2];
                language.CN = texts[3];
            }
        }
        dropdown.captionText = label;
        // Every dropdown starts on its first option.
        dropdown.value = 0;
        return dropdown;
    }

    static Slider Slider(string name, GameObject parent, float min, float max)
    {
        // Only the range is set; the value stays at the Slider's own default.
        Slider slider = Child(name, parent).AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        return slider;
    }
}
