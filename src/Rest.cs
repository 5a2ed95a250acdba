/*
 * Deactivates this object once the player, found by name, is more than 40 units away.
 */
using UnityEngine;

public class Rest : MonoBehaviour
{
    private GameObject player;

    void Start()
    {
        player = GameObject.Find("Player");
    }

    void Update()
    {
        if (Vector3.Distance(player.transform.position, transform.position) > 40)
        {
            gameObject.SetActive(false);
        }
    }
}
