/*
 * Lets the player pick this item up with the Q key while touching it and still alive. The prefab
 * of the same name goes into the first empty slot of the player's item array, a sound plays on the
 * player's audio source, and the item is hidden.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    private AudioSource audioSource;

    private GameObject player;
    private bool isPlayer;

    public AudioClip audioClip;
    public Sprite sprite;

    void Start()
    {
        player = GameObject.Find("Player");
        audioSource = player.GetComponent<AudioSource>();
    }

    void Update()
    {
        if (isPlayer && player.GetComponent<HPController>().hp > 0 && Input.GetKeyDown("q"))
        {
            for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++)
            {
                if (player.GetComponent<PlayerItem>().item[i] == null)
                {
                    // The prefab is found by this object's name under Prefabs, so the scene object
                    // and the prefab must share a name.
                    player.GetComponent<PlayerItem>().item[i] = Resources.Load<GameObject>("Prefabs/" + gameObject.name);

                    audioSource.PlayOneShot(audioClip);
                    gameObject.SetActive(false);

                    // Setting i to the length ends the loop, so only one slot is filled; if no
                    // slot is empty, nothing happens.
                    i = player.GetComponent<PlayerItem>().item.Length;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer = true;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer = false;
        }
    }
}
