/*
 * Every frame, writes playerAmmo into slot 0 of the gameObjects array on the PlayerController of
 * the object named Player.
 */
using UnityEngine;

public class M4A1EX : MonoBehaviour
{
    GameObject player;

    public GameObject playerAmmo;
    GameObject playerAmmoEX;

    void Start()
    {
        player = GameObject.Find("Player");
    }

    void Update()
    {
        player.GetComponent<PlayerController>().gameObjects[0] = playerAmmo;
    }
}
