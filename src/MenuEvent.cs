/*
 * When the scene starts, restores normal time scale, unpaused audio and a free, visible cursor,
 * which the pause and game-over flows can leave changed, then fades the screen in.
 */
using UnityEngine;

public class MenuEvent : MonoBehaviour
{
    private void Start()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        ColorScreenController.FadeOut();
    }

    private void Update()
    {
        Debug.Log(SettingData.difficulty);
    }
}
