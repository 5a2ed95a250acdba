/*
 * Lets any script replace one caption's text through the static Input, which works only once Start
 * has stored the Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Caption : MonoBehaviour
{
    // 自動入力
    public Array[] array;
    private static Text caption;

    private void Start()
    {
        caption = GetComponent<Text>();
    }

    public static void Input(string text)
    {
        caption.text = text;
    }
}

// その他
[System.Serializable]
public class Array
{
    public string text;
    public int duration;
}
