/*
 * Plays background music on one AudioSource and lets other code switch tracks or fade through
 * static calls. Those calls only set request fields on the instance reached through a static
 * object reference, and Update carries the requests out frame by frame. Output volume is the
 * master and music settings multiplied by a fade factor. isStop and musicNum hold state that the
 * level save scripts read and restore.
 */
using UnityEngine;

public class BGMController : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each Awake, so with several instances the last one to wake receives every
    /// static call.
    /// </summary>
    static GameObject thisGameObject;
    AudioSource audioSource;

    string changeMusicState = null;
    string fadeInState = null;
    string fadeOutState = null;

    /// <summary>
    /// Fade factor from 0 to 1. Unscaled time moves it by 1 per second, so a full fade takes one
    /// real second even while the game is paused.
    /// </summary>
    float volume;

    [HideInInspector]
    public bool isStop;

    [HideInInspector]
    public int musicNum;

    public AudioClip[] bgm;

    private void Awake()
    {
        thisGameObject = this.gameObject;
    }

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Keeps music out of the listener volume that AudioListenerController sets from the
        // effects setting, and out of listener pause.
        audioSource.ignoreListenerVolume = true;
        audioSource.ignoreListenerPause = true;
        audioSource.volume = SettingData.masterVolume / 10.0f * (SettingData.bgmVolume / 10.0f);

        changeMusicState = null;
        fadeInState = null;
        fadeOutState = null;

        volume = 1.0f;

        // A level's Load in Awake can set isStop before this Start runs, which keeps a saved
        // silent state silent.
        if (isStop == false)
        {
            audioSource.Play();
        }
    }

    private void Update()
    {
        // Example: master 8, music 5 and factor 0.5 give 0.8 * 0.5 * 0.5 = 0.2.
        audioSource.volume = SettingData.masterVolume / 10.0f * (SettingData.bgmVolume / 10.0f) * volume;

        if (changeMusicState != null)
        {
            ChangeMusicFunction();
        }

        // A fade request cancels the other fade, so the latest request takes the factor to its
        // target.
        if (fadeOutState != null)
        {
            FadeOutFuction();
        }

        if (fadeInState != null)
        {
            FadeInFunction();
        }
    }

    public static void ChangeMusic(int Num)
    {
        // A second change request that comes before Update consumes the first is ignored.
        if (thisGameObject.GetComponent<BGMController>().changeMusicState == null)
        {
            thisGameObject.GetComponent<BGMController>().changeMusicState = "Cheange Music";
            thisGameObject.GetComponent<BGMController>().isStop = false;
            thisGameObject.GetComponent<BGMController>().musicNum = Num;
        }
    }

    public static void FadeIn()
    {
        if (thisGameObject.GetComponent<BGMController>().fadeInState == null)
        {
            thisGameObject.GetComponent<BGMController>().fadeInState = "Fade In";
            thisGameObject.GetComponent<BGMController>().fadeOutState = null;
            thisGameObject.GetComponent<BGMController>().isStop = false;
        }
    }

    public static void FadeOut()
    {
        if (thisGameObject.GetComponent<BGMController>().fadeOutState == null)
        {
            thisGameObject.GetComponent<BGMController>().fadeOutState = "Fade Out";
            thisGameObject.GetComponent<BGMController>().fadeInState = null;
            thisGameObject.GetComponent<BGMController>().isStop = true;
        }
    }

    void ChangeMusicFunction()
    {
        audioSource.Stop();
        audioSource.clip = bgm[musicNum];
        volume = 1.0f;
        audioSource.Play();

        changeMusicState = null;
    }

    void FadeInFunction()
    {
        if (fadeInState == "Fade In")
        {
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }

            if (volume != 1.0f)
            {
                // MoveTowards lands exactly on 1, so the equality test ends the fade.
                volume = Mathf.MoveTowards(volume, 1.0f, Time.unscaledDeltaTime);
            }
            else
            {
                fadeInState = null;
            }
        }
    }

    void FadeOutFuction()
    {
        if (fadeOutState == "Fade Out")
        {
            if (volume != 0.0f)
            {
                volume = Mathf.MoveTowards(volume, 0.0f, Time.unscaledDeltaTime);
            }
            else
            {
                audioSource.Stop();
                fadeOutState = null;
            }
        }
    }
}
