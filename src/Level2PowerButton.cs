/*
 * A one-time switch. Pressing q while the object named Player is inside and alive sets isOn and
 * plays two clips. From then on, every frame it hides the child icon, lights both LEDs and unlocks
 * both gates. While the switch is off, the icon stays shown. led and gate each need at least two
 * entries.
 */
using UnityEngine;

public class Level2PowerButton : MonoBehaviour
{
    GameObject player;
    AudioSource audioSource;
    GameObject icon;

    bool isPlayer;

    public bool isOn;

    public AudioClip[] audioClip;

    public GameObject[] led;
    public GameObject[] gate;

    void Start()
    {
        player = GameObject.Find("Player");
        audioSource = GetComponent<AudioSource>();
        // The first child is used as the prompt icon.
        icon = transform.GetChild(0).gameObject;
    }

    void Update()
    {
        if (isPlayer == true && player.GetComponent<HPController>().hp > 0 && isOn == false && Input.GetKeyDown("q")) {
            isOn = true;
            audioSource.PlayOneShot(audioClip[0]);
            audioSource.PlayOneShot(audioClip[1]);
        }
        if (isOn == true) {
            icon.SetActive(false);
            led[0].GetComponent<LED>().isOn = true;
            led[1].GetComponent<LED>().isOn = true;

            gate[1].GetComponent<FrontDoor>().isLock = false;
            gate[0].GetComponent<FrontDoor>().isLock = false;
        }
        else {
            icon.SetActive(true);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player") {
            isPlayer = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player") {
            isPlayer = false;
        }
    }
}
