/*
 * Prepares a level when it starts by restoring normal time and audio, hiding and locking the
 * cursor, turning off collisions between fixed pairs of 2D physics layers, and then fading the
 * screen out after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelEvent : MonoBehaviour
{
    private void Start()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        Physics2D.IgnoreLayerCollision(8, 9);
        Physics2D.IgnoreLayerCollision(8, 10);
        Physics2D.IgnoreLayerCollision(8, 12);
        Physics2D.IgnoreLayerCollision(8, 26);
        Physics2D.IgnoreLayerCollision(8, 27);

        Physics2D.IgnoreLayerCollision(9, 9);
        Physics2D.IgnoreLayerCollision(9, 11);
        Physics2D.IgnoreLayerCollision(9, 12);
        Physics2D.IgnoreLayerCollision(9, 26);
        Physics2D.IgnoreLayerCollision(9, 27);

        Physics2D.IgnoreLayerCollision(10, 10);
        Physics2D.IgnoreLayerCollision(10, 11);
        Physics2D.IgnoreLayerCollision(10, 12);
        Physics2D.IgnoreLayerCollision(10, 27);
        Physics2D.IgnoreLayerCollision(10, 31);

        Physics2D.IgnoreLayerCollision(11, 11);
        Physics2D.IgnoreLayerCollision(11, 12);
        Physics2D.IgnoreLayerCollision(11, 27);
        Physics2D.IgnoreLayerCollision(11, 31);

        Physics2D.IgnoreLayerCollision(12, 12);

        // Layer 31 stops colliding with layers 0 to 30 except 8 and 9. The loop ends before 31, so
        // layer 31 against itself is left unchanged.
        for (int i = 0; i < 31; i++)
        {
            if (i != 8 && i != 9)
                Physics2D.IgnoreLayerCollision(31, i);
        }

        StartCoroutine(IEnumeratorStart());
    }

    private IEnumerator IEnumeratorStart()
    {
        // WaitForSeconds uses scaled time, which Start has just set to 1, so the wait lasts one
        // second.
        yield return new WaitForSeconds(1);
        ColorScreenController.FadeOut();
    }
}
