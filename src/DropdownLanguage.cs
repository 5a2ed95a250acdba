/*
 * Each frame, writes the text for the current SettingData.language (0 JP, 1 EN, 2 TW, 3 CN) into
 * the sibling Dropdown's option at index value; any other language value changes nothing. When
 * that option is the selected one, the child Label's Text gets the same string.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownLanguage : MonoBehaviour
{
    /// <summary>
    /// Index of the option this component rewrites; it must be a valid index into the Dropdown's
    /// options.
    /// </summary>
    public int value;
    [TextArea]
    public string JP, EN, TW, CN;
    GameObject label;
    
    void Start()
    {
        label = transform.Find("Label").gameObject;
    }
    
    void Update()
    {
        switch (SettingData.language)
        {
            case 0 :
                GetComponent<Dropdown>().options[value].text = JP;
                // Editing an option's text does not refresh the shown caption, so for the selected
                // option the new string is also copied into the Label found in Start.
                if (gameObject.GetComponent<Dropdown>().value == value)
                {
                    label.GetComponent<Text>().text = JP;
                }
                break;
            case 1 :
                GetComponent<Dropdown>().options[value].text = EN;
                if (gameObject.GetComponent<Dropdown>().value == value)
                {
                    label.GetComponent<Text>().text = EN;
                }
                break;
            case 2 :
                GetComponent<Dropdown>().options[value].text = TW;
                if (gameObject.GetComponent<Dropdown>().value == value)
                {
                    label.GetComponent<Text>().text = TW;
                }
                break;
            case 3 :
                GetComponent<Dropdown>().options[value].text = CN;
                if (gameObject.GetComponent<Dropdown>().value == value)
                {
                    label.GetComponent<Text>().text = CN;
                }
                break;
        }
    }
}
