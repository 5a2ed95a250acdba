/*
 * Resizes its RectTransform every frame so that an element designed at referenceSize on a
 * referenceResolution screen scales with the real screen and keeps the reference resolution's
 * aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReTranform : MonoBehaviour
{
    private RectTransform rectTranform;

    public Vector2 referenceResolution;
    public Vector2 referenceSize;

    public bool isFill;

    private void Start()
    {
        rectTranform = GetComponent<RectTransform>();
    }
    private void Update()
    {
        if(isFill)
        {
            // This branch scales from the screen height. With referenceResolution 1920x1080,
            // referenceSize 1920x1080 and a screen height of 720: sizeY = 720 / 1080 * 1080 = 720
            // and sizeX = 720 / 1080 * 1920 = 1280.
            float sizeY = Screen.height / referenceResolution.y * referenceSize.y;
            float sizeX = sizeY / referenceResolution.y * referenceResolution.x;
            rectTranform.sizeDelta = new Vector2(sizeX, sizeY);
        }
        else
        {
            // This branch scales from the screen width; the height then follows from the reference
            // aspect ratio.
            float sizeX = Screen.width / referenceResolution.x * referenceSize.x;
            float sizeY = sizeX / referenceResolution.x * referenceResolution.y;
            rectTranform.sizeDelta = new Vector2(sizeX, sizeY);
        }       
    }
}
