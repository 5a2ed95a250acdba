/*
 * Runs a door with three visual states, closed and swung open to either side, one Door object
 * each. Trigger callbacks count the Player and Enemy colliders inside and note the side they came
 * from. Update opens the door when the living player presses Q, or when an enemy is inside an
 * unlocked door: an entrant on the left calls Right and one on the right calls Left. A lock is
 * cleared by pressing Q from lockDirection's side or by spending the matching item from the
 * player's slots. The door closes once nobody is inside.
 */
using UnityEngine;

public class SideDoor : MonoBehaviour
{
    private AudioSource audioSource;

    private GameObject player;
    private bool isOpen;
    /// <summary>
    /// -1 when the last entering collider was left of the door, 1 when it was right, and 0 when
    /// none remain.
    /// </summary>
    private int playerDirection;
    private int enemyDirection;
    /// <summary>
    /// Counts of Player and Enemy colliders inside the trigger; the door closes only when both are
    /// back to zero.
    /// </summary>
    private int isPlayer;
    private int isEnemy;
    
    /// <summary>
    /// Index 0 is the locked sound, 1 the unlock, 2 the opening and 3 the closing sound, as the
    /// methods below use them.
    /// </summary>
    public AudioClip[] audioClip;
    /// <summary>
    /// Index 0 is shown when closed, 1 by Left and 2 by Right; all three must be assigned.
    /// </summary>
    public GameObject[] Door;

    public GameObject item;
    public bool isLock;
    public int lockDirection;

    void Start()
    {
        player = GameObject.Find("Player");
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (!isOpen)
        {
            if (isPlayer > 0 && player.GetComponent<HPController>().hp > 0 && Input.GetKeyDown("q"))
            {
                if (isLock)
                {
                    if (item == null)
                    {
                        // Unlocking only clears isLock and plays a sound; the door itself opens on
                        // a later Q press.
                        if (lockDirection == playerDirection)
                        {
                            Unlock();
                        }
                        else
                        {
                            Locked();
                        }
                    }
                    else
                    {
                        // The locked sound plays once, when the last slot holds no key either.
                        for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++)
                        {
                            if (player.GetComponent<PlayerItem>().item[i] == item)
                            {
                                Unlock();

                                player.GetComponent<PlayerItem>().item[i] = null;

                                // Setting i past the end stops the loop, so only one matching key
                                // is consumed.
                                i = player.GetComponent<PlayerItem>().item.Length;
                            }
                            else if (i == player.GetComponent<PlayerItem>().item.Length - 1)
                            {
                                Locked();
                            }
                        }
                    }
                }
                else
                {
                    if (playerDirection < 0)
                    {
                        Right();
                    }
                    else if (playerDirection > 0)
                    {
                        Left();
                    }
                }
            }

            // Enemies open an unlocked door just by being inside, with no key press, on any frame
            // while it is closed.
            if (isEnemy > 0 && !isLock)
            {
                if (enemyDirection < 0)
                {
                    Right();
                }
                else if (enemyDirection > 0)
                {
                    Left();
                }
            }
        }
        else if (isOpen && isPlayer == 0 && isEnemy == 0)
        {
            // Closing happens only once both counts have returned to zero.
            Middle();
        }
    }
    
    void Locked()
    {
        audioSource.PlayOneShot(audioClip[0]);
    }

    void Unlock()
    {
        isLock = false;

        audioSource.PlayOneShot(audioClip[1]);
    }

    void Middle()
    {
        isOpen = false;

        Door[0].SetActive(true);
        Door[1].SetActive(false);
        Door[2].SetActive(false);

        audioSource.PlayOneShot(audioClip[3]);
    }

    void Left()
    {
        isOpen = true;

        Door[0].SetActive(false);
        Door[1].SetActive(true);
        Door[2].SetActive(false);

        audioSource.PlayOneShot(audioClip[2]);
    }

    void Right()
    {
        isOpen = true;

        Door[0].SetActive(false);
        Door[1].SetActive(false);
        Door[2].SetActive(true);

        audioSource.PlayOneShot(audioClip[2]);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer += 1;

            // An equal x counts as the right side.
            if (collision.transform.position.x < transform.position.x)
            {
                playerDirection = -1; 
            }
            else
            {
                playerDirection = 1; 
            }
        }

        if (collision.gameObject.tag == "Enemy")
        {
            isEnemy += 1;

            if (collision.transform.position.x < transform.position.x)
            {
                enemyDirection = -1;
            }
            else
            {
                enemyDirection = 1;
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            isPlayer -= 1;
            // Direction resets to 0 once the last collider has left, and 0 opens nothing.
            if (isPlayer == 0)
            {
                playerDirection = 0;
            }
        }

        if (collision.gameObject.tag == "Enemy")
        {
            isEnemy -= 1;
            if (isEnemy == 0)
            {
                enemyDirection = 0;
            }
        }
    }
}
