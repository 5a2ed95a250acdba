/*
 * Control panel for a Level4Lift. The first q press while the Player is inside and alive inserts
 * the required item, if the player has it, and switches to the sprite in slot 1. Later presses
 * send the lift to the end it was not last sent to, but only while the lift is stopped. The icon
 * is hidden while the lift moves.
 */
using UnityEngine;

public class Level4Panel : MonoBehaviour
{
    GameObject icon;
    GameObject player;

    AudioSource audioSource;
    SpriteRenderer spriteRenderer;

    bool isPlayer;

    public bool isItem;
    
    public AudioClip[] audioClip;

    public GameObject item;

    public GameObject lift;

    public Sprite[] sprite;

    void Start()
    {
        player = GameObject.Find("Player");
        icon = transform.GetChild(0).gameObject;
        audioSource = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // sprite[0] is overwritten with the starting sprite, so the array needs two slots and only
        // slot 1 must be set in the scene.
        sprite[0] = GetComponent<SpriteRenderer>().sprite;
    }

    void Update()
    {
        if (isPlayer == true && player.GetComponent<HPController>().hp > 0 && Input.GetKeyDown("q")) {
            // Because of the else-if, inserting the item and calling the lift take separate
            // presses.
            if (isItem == false) {
                // With no match, nothing plays; on a match, i is set to Length to end the loop.
                for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++) {
                    if (player.GetComponent<PlayerItem>().item[i] == item) {
                        isItem = true;
                        player.GetComponent<PlayerItem>().item[i] = null;
                        i = player.GetComponent<PlayerItem>().item.Length;
                        audioSource.PlayOneShot(audioClip[0]);
                    }
                }
            }else if(lift.GetComponent<Level4Lift>().isOn == false) {
                audioSource.PlayOneShot(audioClip[1]);
                lift.GetComponent<Level4Lift>().isOn = true;

                // startPosition records the last requested end and is flipped here: 0 becomes 1,
                // and the lift heads for targetPosition[1].
                if (lift.GetComponent<Level4Lift>().startPosition == 0) {
                    lift.GetComponent<Level4Lift>().startPosition = 1;
                    lift.GetComponent<Level4Lift>().target = lift.GetComponent<Level4Lift>().targetPosition[1];
                }
                else if (lift.GetComponent<Level4Lift>().startPosition == 1) {
                    lift.GetComponent<Level4Lift>().startPosition = 0;
                    lift.GetComponent<Level4Lift>().target = lift.GetComponent<Level4Lift>().targetPosition[0];
                }
            }
        }

        if (isItem == true) {
            spriteRenderer.sprite = sprite[1];
        }
        else {
            spriteRenderer.sprite = sprite[0];
        }

        if (lift.GetComponent<Level4Lift>().isOn == true) {
            icon.SetActive(false);
        }
        else {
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
