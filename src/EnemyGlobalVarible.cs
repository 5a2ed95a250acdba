/*
 * Static helpers that recognise enemies by exact GameObject name and read or write the isAlert
 * flag on the matching Enemy1 to Enemy5 component.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyGlobalVarible : MonoBehaviour
{
    public static bool isEnemy(string name) 
    {
        // The list is rebuilt on every call, and matching is exact and case-sensitive.
        List<string> list = new List<string>
        {
            "Enemy 1",
            "Enemy 2",
            "Enemy 3",
            "Enemy 4",
            "Enemy 5"
        };
        if(list.Contains(name))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// This dispatches on the passed name, not the object's own name, so the object must carry the
    /// component that the name selects.
    /// </summary>
    public static bool IsAlert(GameObject gameObjects, string name)
    {
        switch (name)
        {
            case "Enemy 1":
                // GetComponent returns null when the component is absent, so reading isAlert would
                // then throw.
                return gameObjects.GetComponent<Enemy1>().isAlert;
            case "Enemy 2":
                return gameObjects.GetComponent<Enemy2>().isAlert;
            case "Enemy 3":
                return gameObjects.GetComponent<Enemy3>().isAlert;
            case "Enemy 4":
                return gameObjects.GetComponent<Enemy4>().isAlert;
            case "Enemy 5":
                return gameObjects.GetComponent<Enemy5>().isAlert;
        }
        // Unrecognised names count as alert.
        return true;
    }

    public static void IsAlert(GameObject gameObjects, bool isAlert)
    {
        // Here the object's own name selects the component, and unrecognised names change nothing.
        switch (gameObjects.name)
        {
            case "Enemy 1":
                gameObjects.GetComponent<Enemy1>().isAlert = isAlert;
                break;
            case "Enemy 2":
                gameObjects.GetComponent<Enemy2>().isAlert = isAlert;
                break;
            case "Enemy 3":
                gameObjects.GetComponent<Enemy3>().isAlert = isAlert;
                break;
            case "Enemy 4":
                gameObjects.GetComponent<Enemy4>().isAlert = isAlert;
                break;
            case "Enemy 5":
                gameObjects.GetComponent<Enemy5>().isAlert = isAlert;
                break;
        }
    }
}
