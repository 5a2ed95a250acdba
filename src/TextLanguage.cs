/*
 * Each frame, copies into the attached Text one of four strings, JP, EN, TW or CN for language
 * values 0 to 3, so a language change shows at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLanguage : MonoBehaviour
{
    [TextArea] public string JP;
    [TextArea] public string EN;
    [TextArea] public string TW;
    [TextArea] public string CN;

    private void Update()
    {
        // Any other language value leaves the text as it was.
        switch (SettingData.language)
        {
            case 0:
                gameObject.GetComponent<Text>().text = JP;
                break;
            case 1:
                gameObject.GetComponent<Text>().text = EN;
                break;
            case 2:
                gameObject.GetComponent<Text>().text = TW;
                break;
            case 3:
                gameObject.GetComponent<Text>().text = CN;
                break;
        }
    }
}
