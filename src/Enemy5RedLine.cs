/*
 * Stretches a red line sprite each frame from this object toward the player along the linked
 * Enemy5's facing, and shrinks it to zero width when no player is hit.
 */
using UnityEngine;

public class Enemy5RedLine : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public GameObject Enemy5;
    private Vector2 direction;
    private Vector2 size;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        size = new Vector2(spriteRenderer.size.y, spriteRenderer.size.y);
    }

    private void Update()
    {
        LayerMask layerMask = 0b00000000000000000000000000000001 | unchecked((int)0b11100000000000000000000100000000);
        Vector2 start = transform.position;
        direction = new Vector2(Enemy5.GetComponent<Enemy5>().direction, 0);

        RaycastHit2D raycast = Physics2D.Raycast(start, direction, Mathf.Infinity, layerMask);
        // The ray stops at the first collider in the mask, so anything nearer than the player
        // hides the line.
        if (raycast && raycast.collider.gameObject.tag == "Player" && raycast.distance < 100f)
        {
            // Dividing by both scales turns world distance into local sprite width: distance 40,
            // Enemy5 scale 2 and own scale 1 give width 20.
            spriteRenderer.size = new Vector2(raycast.distance / Enemy5.transform.localScale.x / transform.localScale.x, size.y);
        }
        else
            spriteRenderer.size = new Vector2(0, size.y);
    }
}
