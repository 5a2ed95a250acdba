/*
 * Each frame, pulls non-null entries of item toward index 0, e.g. [null, A, B] becomes [A, B,
 * null] in one frame.
 */
using UnityEngine;

public class PlayerItem : MonoBehaviour
{
    public GameObject[] item;
    
    void Update()
    {
        for (int index = 0; index < item.Length - 1; index++)
        {
            if (item[index] == null && item[index + 1] != null)
            {
                item[index] = item[index + 1];
                item[index + 1] = null;
            }
        }
    }
}
