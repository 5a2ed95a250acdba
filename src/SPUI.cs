/*
 * Eases an SP bar's width each frame toward the player's SP out of a fixed maximum of 100, with
 * the bar's starting width as full.
 */
using UnityEngine;
using UnityEngine.UI;

public class SPUI : MonoBehaviour
{
    // 自動入力
    private GameObject player;
    private RectTransform rectTransform;

    // その他
    float width;

    // 他のスクリプトから
    private float sp;
    private float spMax;
    private float widthMax;

    private void Start()
    {
        player = GameObject.Find("Player");
        rectTransform = GetComponent<RectTransform>();
        widthMax = rectTransform.sizeDelta.x;
        width = rectTransform.sizeDelta.x;
        spMax = 100;
    }

    private void Update()
    {
        sp = player.GetComponent<PlayerController>().sp;
        // With widthMax 200 and sp 25 the target width is 50, reached gradually.
        width = Mathf.Lerp(width, sp / spMax * widthMax, 10 * Time.deltaTime);
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }
}
