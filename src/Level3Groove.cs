/*
 * One socket of a pair. Pressing q while the Player is inside and alive searches the inventory for
 * the required item; on a match it consumes the item, plays a sound and marks this socket filled.
 * The two gates unlock only when both this socket and the one in groove are filled. A filled
 * socket hides its icon and shows white; an empty one shows the icon and is tinted black.
 */
using UnityEngine;

public class Level3Groove : MonoBehaviour
{
    AudioSource audioSource;
    SpriteRenderer spriteRenderer;

    GameObject player;
    GameObject icon;

    bool isPlayer;

    public bool isItem;
    
    public AudioClip audioClip;

    public GameObject item;
    public GameObject groove;
    public GameObject[] gate;

    void Start()
    {
        player = GameObject.Find("Player");
        icon = transform.GetChild(0).gameObject;
        audioSource = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (isPlayer == true && player.GetComponent<HPController>().hp > 0 && isItem == false && Input.GetKeyDown("q")) {
            for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++) {
                // With no match, nothing plays and the socket stays empty.
                if (player.GetComponent<PlayerItem>().item[i] == item) {
                    isItem = true;
                    audioSource.PlayOneShot(audioClip);

                    player.GetComponent<PlayerItem>().item[i] = null;
                    // Setting i to Length ends the search, so only one matching item is consumed.
                    i = player.GetComponent<PlayerItem>().item.Length;
                }
            }
        }
        
        // Both sockets run this check, so the gates unlock on whichever updates first once both
        // are filled.
        if (groove.GetComponent<Level3Groove>().isItem == true && isItem == true) {
            gate[0].GetComponent<FrontDoor>().isLock = false;
            gate[1].GetComponent<FrontDoor>().isLock = false;
        }

        if (isItem == true) {
            icon.SetActive(false);
            spriteRenderer.color = Color.white;
        }
        else {
            icon.SetActive(true);
            spriteRenderer.color = Color.black;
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
