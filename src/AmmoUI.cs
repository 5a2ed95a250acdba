/*
 * Each frame, reads the ammo field of the PlayerController on the object named Player and shows it
 * in the attached Text as that count out of 30.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoUI : MonoBehaviour
{
    // 自動入力
    private GameObject player;
    private Text text;

    // 他のスクリプトから
    private int ammo;

    private void Start()
    {
        player = GameObject.Find("Player");
        text = GetComponent<Text>();
    }

    private void Update()
    {
        ammo = player.GetComponent<PlayerController>().ammo;
        text.text = ammo + "/30";
    }
}
