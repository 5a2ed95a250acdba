/*
 * Forwards animation events raised on this body object to the PlayerController of the scene object
 * named Player, which is found once in Start; each public method calls the matching controller
 * method.
 */
using UnityEngine;

public class PlayerBody : MonoBehaviour
{
    private GameObject player;

    void Start()
    {
        player = GameObject.Find("Player");
    }

    public void AnimationEventSlash()
    {
        player.GetComponent<PlayerController>().AnimationEventSlash();
    }
    public void AnimationEventFire1()
    {
        player.GetComponent<PlayerController>().AnimationEventFire1();
    }
    public void AnimationEventFire2()
    {
        player.GetComponent<PlayerController>().AnimationEventFire2();
    }

    public void AnimationEventReload1()
    {
        player.GetComponent<PlayerController>().AnimationEventReload1();
    }
    public void AnimationEventReload2()
    {
        player.GetComponent<PlayerController>().AnimationEventReload2();
    }
}
