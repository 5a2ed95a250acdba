/*
 * Shows sprite[1] while isOn is true and sprite[0] otherwise, checking every frame so other
 * scripts only need to set isOn.
 */
using UnityEngine;

public class LED : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    public Sprite[] sprite;

    public bool isOn;

    void Start()   
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (isOn == true) {
            spriteRenderer.sprite = sprite[1];
        }
        else {
            spriteRenderer.sprite = sprite[0];
        }
    }
}
