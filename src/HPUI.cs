/*
 * Eases a health bar's width each frame toward the share of maximum HP the player has left. The
 * bar's starting width counts as full health, and maximum HP follows the difficulty setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPUI : MonoBehaviour
{
    // 自動入力
    private GameObject player;
    private RectTransform rectTransform;

    // その他
    private float width;

    // 他のスクリプトから
    private float hp;
    private float hpMax;
    private float widthMax;

    private void Start()
    {
        player = GameObject.Find("Player");
        rectTransform = GetComponent<RectTransform>();
        // The width set up in the scene is taken as the width at full HP.
        widthMax = rectTransform.sizeDelta.x;
        width = rectTransform.sizeDelta.x;

        // 難易度を参考に、最大HPを変更する
        switch (SettingData.difficulty)
        {
            case 0:
                hpMax = 200;
                break;
            case 1:
                hpMax = 100;
                break;
            case 2:
                hpMax = 50;
                break;
        }
    }

    private void Update()
    {
        hp = player.GetComponent<HPController>().hp;
        // The target is hp / hpMax * widthMax: with hp 50, hpMax 100 and widthMax 300 it is 150,
        // and each frame closes about 10 * deltaTime of the gap.
        width = Mathf.Lerp(width, hp / hpMax * widthMax, 10 * Time.deltaTime);
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }
}
