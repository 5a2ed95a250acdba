/*
 * Each frame sets the global listener volume to the master setting times the effects setting, each
 * divided by ten.
 */
using UnityEngine;

public class AudioListenerController : MonoBehaviour
{
    private void Update()
    {
        AudioListener.volume = SettingData.masterVolume / 10.0f * (SettingData.sfxVolume / 10.0f);
    }
}
