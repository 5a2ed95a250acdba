/*
 * Runs the stage-select part of a menu. While the stage panel is shown, Update caps the selectable
 * level at the furthest stage flagged in GameData, shows or hides the Last and Next arrows, and
 * picks the scene name, title and button image for the current level. The buttons step the level,
 * open the difficulty and confirm panels and write SettingData.difficulty. Confirm starts a
 * coroutine that saves, fades, waits three seconds and loads the chosen scene, and the isAction
 * flag makes every button handler do nothing while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageMenu : MonoBehaviour
{
    // 自動入力
    public GameObject menuPanel;
    public GameObject stagePanel;
    public GameObject ConfirmPanel;
    public GameObject DifficultyPanel;
    public GameObject levelButton;
    public GameObject nextButton;
    public GameObject lastButton;
    public GameObject level1Name;
    public GameObject level2Name;
    public GameObject level3Name;
    public GameObject level4Name;
    public GameObject level5Name;
    public Sprite level1Image;
    public Sprite level2Image;
    public Sprite level3Image;
    public Sprite level4Image;
    public Sprite level5Image;

    // 状態
    private Coroutine coroutineStart;
    /// <summary>
    /// The scene that Confirm loads; Update rewrites it from level only while the stage panel is
    /// active.
    /// </summary>
    private string scene;
    /// <summary>
    /// NextButton and LastButton change this by one without bounds; hiding the arrows at 1 and at
    /// levelMax is what keeps it in range.
    /// </summary>
    private int level;
    /// <summary>
    /// Written by Update from the GameData flags; when no flag is true it keeps its previous value,
    /// 0 at first.
    /// </summary>
    private int levelMax;

    // 他のスクリプトから
    private bool isAction;

    private void Start()
    {
        // Level 1 and its scene as matching defaults, so Confirm has a target before Update has
        // run with the panel open.
        level = 1;
        scene = "Opening";
    }

    /// <summary>
    /// All display state is recomputed every frame from level, so the button handlers only need to
    /// change level.
    /// </summary>
    private void Update()
    {
        // ステージパネル表示時
        if (stagePanel.activeSelf)
        {
            // クリアしたステージに応じて少なくとも選択できる上限を変える
            if (GameData.level5)
            {
                // Flags are tested from highest to lowest so the furthest cleared stage wins:
                // level2 and level3 both true give levelMax 3.
                levelMax = 5;
            }
            else if (GameData.level4)
            {
                levelMax = 4;
            }
            else if (GameData.level3)
            {
                levelMax = 3;
            }
            else if (GameData.level2)
            {
                levelMax = 2;
            }
            else if (GameData.level1)
            {
                levelMax = 1;
            }

            // 最初のステージならLastボタンが表示されない
            if (level == 1)
            {
                lastButton.SetActive(false);
            }
            else
            {
                lastButton.SetActive(true);
            }

            // 最後のステージならNextボタンが表示されない
            if (level == levelMax)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }

            // レベルによってシーンを変える
            switch (level)
            {
                // Each case shows only its own name object and sets its image; a level outside 1
                // to 5 leaves scene, names and image as they were.
                case 1:
                    //Menuからの遷移なら通常のシーン、Menu Demoからの遷移ならデモ
                    if (SceneManager.GetActiveScene().name == "Menu Demo")
                    {
                        // If the active scene is neither Menu Demo nor Menu, the scene name is
                        // left unchanged.
                        scene = "Opening Demo";
                    }
                    else if (SceneManager.GetActiveScene().name == "Menu")
                    {
                        scene = "Opening";
                    }
                    //レベル名を変える
                    level1Name.SetActive(true);
                    level2Name.SetActive(false);
                    level3Name.SetActive(false);
                    level4Name.SetActive(false);
                    level5Name.SetActive(false);
                    levelButton.GetComponent<Image>().sprite = level1Image;
                    break;
                case 2:
                    // Levels 2 to 5 use the same scene names whether the menu is the demo or not.
                    scene = "Level 2";
                    //レベル名を変える
                    level1Name.SetActive(false);
                    level2Name.SetActive(true);
                    level3Name.SetActive(false);
                    level4Name.SetActive(false);
                    level5Name.SetActive(false);
                    levelButton.GetComponent<Image>().sprite = level2Image;
                    break;
                case 3:
                    scene = "Level 3";
                    //レベル名を変える
                    level1Name.SetActive(false);
                    level2Name.SetActive(false);
                    level3Name.SetActive(true);
                    level4Name.SetActive(false);
                    level5Name.SetActive(false);
                    levelButton.GetComponent<Image>().sprite = level3Image;
                    break;
                case 4:
                    scene = "Level 4";
                    //レベル名を変える
                    level1Name.SetActive(false);
                    level2Name.SetActive(false);
                    level3Name.SetActive(false);
                    level4Name.SetActive(true);
                    level5Name.SetActive(false);
                    levelButton.GetComponent<Image>().sprite = level4Image;
                    break;
                case 5:
                    scene = "Level 5";
                    //レベル名を変える
                    level1Name.SetActive(false);
                    level2Name.SetActive(false);
                    level3Name.SetActive(false);
                    level4Name.SetActive(false);
                    level5Name.SetActive(true);
                    levelButton.GetComponent<Image>().sprite = level5Image;
                    break;
            }
        }
    }

    public void NextButton()
    {
        if (!isAction)
        {
            // No upper bound here; Update hides Next once level reaches levelMax.
            level += 1;
        }
    }

    public void LastButton()
    {
        if (!isAction)
        {
            level -= 1;
        }
    }

    public void Back()
    {
        if (!isAction)
        {
            // The coroutine handle is non-null for the same span as isAction, so leaving the stage
            // panel is refused once a start is under way.
            if (coroutineStart == null)
            {
                menuPanel.SetActive(true);
                stagePanel.SetActive(false);
            }
        }
    }

    public void LevelButton()
    {
        // 難易度選択画面表示
        if (!isAction)
        {
            DifficultyPanel.SetActive(true);
        }
    }

    public void DifficultyBack()
    {
        // 難易度選択画面非表示
        if (!isAction)
        {
            DifficultyPanel.SetActive(false);
        }
    }

    public void EasyButton()
    {
        // 難易度をEasyに、確認画面表示
        if (!isAction)
        {
            // Difficulty is written at once, before confirmation; Cancel reverts it and the start
            // coroutine saves it.
            SettingData.difficulty = 0;
            ConfirmPanel.SetActive(true);
        }
    }

    public void NormalButton()
    {
        // 難易度をNormalに、確認画面表示
        if (!isAction)
        {
            SettingData.difficulty = 1;
            ConfirmPanel.SetActive(true);
        }
    }

    public void HardButton()
    {
        // 難易度をHardに、確認画面表示
        if (!isAction)
        {
            SettingData.difficulty = 2;
            ConfirmPanel.SetActive(true);
        }
    }

    public void Confirm()
    {
        // シーン遷移
        if (!isAction)
        {
            if (coroutineStart == null)
            {
                // Storing the handle turns further Confirm presses into no-ops until the coroutine
                // clears it.
                coroutineStart = StartCoroutine(IEnumeratorStart());
            }
        }
    }

    public void Cancel()
    {
        // 確認画面非表示
        if (!isAction)
        {
            // Reloading the settings discards the difficulty just chosen and restores the last
            // saved one.
            SettingData.Load();
            ConfirmPanel.SetActive(false);
        }
    }

    /// <summary>
    /// StartCoroutine runs this body up to the first yield at once, so isAction is already true
    /// when Confirm returns.
    /// </summary>
    private IEnumerator IEnumeratorStart()
    {
        // 他のスクリプトからの操作を出来なくする
        isAction = true;

        // 状態
        GameData.levelStatus = "New Game";
        // The New Game status is saved before the scene changes so the next scene can read it from
        // GameData.
        GameData.Save();

        // 設定
        SettingData.Save();

        // フェードアウト
        ColorScreenController.FadeIn();
        // BGMをフェードアウト
        BGMController.FadeOut();

        // 3秒間待機
        yield return new WaitForSeconds(3.0f);

        // シーン遷移
        SceneManager.LoadScene(scene);

        // 他のスクリプトからの操作を出来るようにする
        isAction = false;

        // LoadScene finishes on the next frame, so these resets still run in this one.
        coroutineStart = null;
    }
}
