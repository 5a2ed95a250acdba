/*
 * Pairs this door with the object in door, which must also carry a FrontDoor. When the player is
 * inside the trigger, alive and presses q, a locked door either unlocks or plays the locked sound.
 * It unlocks when no item is required, or when the required item is found in the player's
 * inventory and consumed. An unlocked door runs a coroutine that starts the screen fade, moves the
 * player to the partner door, reverses the fade and then clears the open flags. Unlocking and the
 * open flag are copied onto the partner, so input is blocked on both while a transfer runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrontDoor : MonoBehaviour
{
    AudioSource audioSource;

    GameObject player;

    bool isPlayer;   
	/// <summary>
	/// isOpen blocks q presses while a transfer is under way on either door of the pair.
	/// </summary>
	bool isOpen;

	public AudioClip[] audioClip;
	
	public GameObject door;
	public GameObject item;

	public bool isLock;

    Coroutine coroutineDoor;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        player = GameObject.Find("Player");
    }

    void Update()
    {
        if (isOpen == false && isPlayer == true && player.GetComponent<HPController>().hp > 0 && Input.GetKeyDown("q")) {
            if (isLock == true) {
                if (item == null) {
                    Unlock();
                }
                else {
                    // i is advanced by hand so the locked sound plays once, only after the last
                    // slot fails to match; on a match, i is set to Length to end the loop.
                    for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length;) {
                        if (player.GetComponent<PlayerItem>().item[i] == item) {
                            Unlock();
                            // Clearing the slot consumes the item, so it cannot unlock anything
                            // else.
                            player.GetComponent<PlayerItem>().item[i] = null;
                            i = player.GetComponent<PlayerItem>().item.Length;
                        }
                        else {
                            i++;
                            if (i == player.GetComponent<PlayerItem>().item.Length) {
                                Locked();
                            }
                        }
                    }
                }
            }
            else if (isLock == false && coroutineDoor == null) {
                coroutineDoor = StartCoroutine(IEnumeratorDoor());
            }
        }
    }

    void Locked()
    {
        // audioClip index 0 plays on a failed unlock, 1 on unlock, 2 when a transfer starts and 3
        // after arrival, so four clips are needed.
        audioSource.PlayOneShot(audioClip[0]);
    }

    void Unlock()
    {
        isLock = false;
        door.GetComponent<FrontDoor>().isLock = false;
        audioSource.PlayOneShot(audioClip[1]);
    }

    IEnumerator IEnumeratorDoor()
    {
        isOpen = true;
        door.GetComponent<FrontDoor>().isOpen = true;
        audioSource.PlayOneShot(audioClip[2]);
        ColorScreenController.FadeIn();
        yield return new WaitForSeconds(1.0f);
        // If the player died during the first wait, nothing moves and isOpen stays true on both
        // doors; only the handle is cleared.
        if (player.GetComponent<HPController>().hp > 0) {
            // The player lands at the partner collider's centre, lowered by its half-height minus
            // 0.5, which is half a unit above its bottom. Example: a collider 3 high centred at y
            // 10 gives y 9.
            player.transform.position = door.GetComponent<BoxCollider2D>().bounds.center - new Vector3(0.0f, door.GetComponent<BoxCollider2D>().bounds.extents.y - 0.5f, 0.0f);
            yield return new WaitForSeconds(1.0f);
            ColorScreenController.FadeOut();
            audioSource.PlayOneShot(audioClip[3]);
            yield return new WaitForSeconds(1.0f);
            isOpen = false;
            door.GetComponent<FrontDoor>().isOpen = false;
        }
        coroutineDoor = null;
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
