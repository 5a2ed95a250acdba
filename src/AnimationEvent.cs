/*
 * Receivers for animation events: play a clip on this object's AudioSource, either replacing its
 * clip or overlaid as a one-shot, or destroy the object.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public void AnimationEventPlayAudioClip(AudioClip audioClip)
    {
        GetComponent<AudioSource>().clip = audioClip;
        GetComponent<AudioSource>().Play();
    }

    public void AnimationEventPlayOneShot(AudioClip audioClip)
    {
        GetComponent<AudioSource>().PlayOneShot(audioClip);
    }

    public void AnimationEventDestoryGameObject()
    {
        Destroy(gameObject);
    }
}
