/*
 * Mirrors the player's item slots into UI images each frame, showing a filled slot's sprite and
 * hiding an empty slot. The item array needs at least as many entries as the player has slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemColumn : MonoBehaviour
{
    // 自動入力
    public GameObject[] item;
    private GameObject player;

    private void Start()
    {
        player = GameObject.Find("Player");
    }

    void Update()
    {
        // アイテムに応じて画像を変える
        for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++)
        {
            if (player.GetComponent<PlayerItem>().item[i] != null)
            {
                item[i].SetActive(true);

                Sprite sprite = player.GetComponent<PlayerItem>().item[i].GetComponent<Item>().sprite;
                item[i].GetComponent<Image>().sprite = sprite;
                // Height is fixed at 100 and width keeps the sprite's aspect, so a 50x200 sprite
                // becomes 25 wide.
                item[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100.0f / sprite.rect.height * sprite.rect.width, 100.0f);
            }
            else
            {
                item[i].SetActive(false);
            }
        }
    }
}
