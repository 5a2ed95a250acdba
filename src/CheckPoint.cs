/*
 * When the object named Player enters the trigger, deactivates the checkpoint and saves the level
 * data that matches its scene string; an unmatched string saves nothing.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public string scene;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player") {
            gameObject.SetActive(false);
            switch (scene) {
                case "Level 1": Level1Data.Save(); break;
                case "Level 2": Level2Data.Save(); break;
                case "Level 3": Level3Data.Save(); break;
                case "Level 4": Level4Data.Save(); break;
                case "Level 5": Level5Data.Save(); break;
            }
        }
    }
}
