/*
 * Shows this object's UI Text as a caption while the player is inside the trigger, sending it
 * again during the stay, and clears it with null when the player leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerCaption : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Caption.Input(gameObject.GetComponent<Text>().text);
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Caption.Input(gameObject.GetComponent<Text>().text);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Caption.Input(null);
        }
    }
}
