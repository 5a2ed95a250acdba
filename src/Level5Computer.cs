/*
 * A one-time switch that needs an item. Pressing q while the Player is inside and alive searches
 * the inventory. On a match it consumes the item, plays clip 0 and sets isOn; without one it plays
 * clip 1. Once isOn is set, every frame it hides the icon, deactivates laserA and activates
 * laserB.
 */
using UnityEngine;

public class Level5Computer : MonoBehaviour
{
    AudioSource audioSource;

    GameObject icon;
    GameObject player;

    bool isPlayer;

    public bool isOn;

    public AudioClip[] audioClip;

    public GameObject laserA;
    public GameObject laserB;
    public GameObject item;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        icon = transform.GetChild(0).gameObject;
        player = GameObject.Find("Player");
    }

    void Update()
    {
        // Once isOn is set, further presses are ignored.
        if (isOn == false && isPlayer == true && player.GetComponent<HPController>().hp > 0 && Input.GetKeyDown("q")) {
            // i is advanced by hand so the failure clip plays once, only after the last slot is
            // checked; on a match, i is set to Length to end the loop.
            for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length;) {
                if (player.GetComponent<PlayerItem>().item[i] == item) {
                    isOn = true;
                    audioSource.PlayOneShot(audioClip[0]);

                    player.GetComponent<PlayerItem>().item[i] = null;
                    i = player.GetComponent<PlayerItem>().item.Length;
                }
                else {
                    i++;
                    if (i == player.GetComponent<PlayerItem>().item.Length) {
                        audioSource.PlayOneShot(audioClip[1]);
                    }
                }
            }
        }
        // The effect is applied every frame, so setting isOn from elsewhere has the same result.
        if (isOn==true) {
            icon.SetActive(false);
            laserA.SetActive(false);
            laserB.SetActive(true);
        }
        else  {
            icon.SetActive(true);
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            isPlayer = false;
        }
    }
}
