/*
 * Shows this object's first child while the center of the player's box collider is less than 5
 * units away, and hides it otherwise, checking each frame.
 */
using UnityEngine;

public class interactiveIcon : MonoBehaviour
{
    private GameObject player;
    private GameObject icon;

    void Start()
    {
        player = GameObject.Find("Player");
        icon = transform.GetChild(0).gameObject;
    }

    void Update()
    {
        if (Vector3.Distance(player.GetComponent<BoxCollider2D>().bounds.center, transform.position) < 5)
        {
            icon.SetActive(true);
        }
        else
        {
            icon.SetActive(false);
        }
    }
}
