using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the objects of a level scene as the editor would hold them, from the game's own classes.
/// </summary>
public static class Build
{
    public static GameObject Box(string name, Vector2 position, Vector2 size, int layer = 0, string tag = "Untagged", bool trigger = false)
    {
        GameObject box = new GameObject(name);
        box.tag = tag;
        box.layer = layer;
        box.transform.position = position;
        BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
        collider.size = size;
        collider.isTrigger = trigger;
        return box;
    }

    public static GameObject Child(string name, GameObject parent, Vector2 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    public static Rigidbody2D Body(GameObject gameObject, float gravityScale = 1)
    {
        Rigidbody2D body = gameObject.AddComponent<Rigidbody2D>();
        body.gravityScale = gravityScale;
        return body;
    }

    public static External External(GameObject gameObject)
    {
        External external = gameObject.AddComponent<External>();
        external.toExternalList = new List<External>();
        external.fromExternalList = new List<External>();
        return external;
    }

    /// <summary>
    /// The player: named and tagged "Player" on layer 8, 1 wide and 2 high, with its top, legs and
    /// body animators (PlayerBody passes the body clip's events on), a muzzle and the bullet prefab.
    /// </summary>
    public static PlayerController Player(Vector2 position)
    {
        GameObject player = Box("Player", position, new Vector2(1, 2), 8, "Player");
        Body(player);
        player.AddComponent<AudioSource>();
        External(player);
        player.AddComponent<HPController>();
        player.AddComponent<CG>();
        player.AddComponent<PlayerItem>().item = new GameObject[4];
        PlayerController controller = player.AddComponent<PlayerController>();
        GameObject body = Child("Body", player, Vector2.zero);
        body.AddComponent<PlayerBody>();
        controller.animator = new[]
        {
            Child("Top", player, Vector2.zero).AddComponent<Animator>(),
            Child("Legs", player, Vector2.zero).AddComponent<Animator>(),
            body.AddComponent<Animator>()
        };

        GameObject ammo = Host.Prefab("Player Ammo");
        ammo.layer = 8;
        ammo.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.1f);
        Body(ammo, 0);
        PlayerAmmo playerAmmo = ammo.AddComponent<PlayerAmmo>();
        playerAmmo.damage = 10;
        playerAmmo.spark = Host.Prefab("Spark");
        controller.gameObjects = new[] { ammo, Child("Muzzle", player, new Vector2(0.8f, 0.3f)) };
        return controller;
    }

    /// <summary>
    /// An "Enemy 1" resting on the floor, tagged "Enemy" on layer 9, with what its script reads: its
    /// eye and the heights of its two attack rows.
    /// </summary>
    public static Enemy1 Enemy1(Vector2 position, float hp)
    {
        GameObject enemy = Box("Enemy 1", position, new Vector2(1, 2), 9, "Enemy");
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        Body(enemy);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<AudioSource>();
        External(enemy);
        enemy.AddComponent<HPController>().hpMax = hp;
        Enemy1 enemy1 = enemy.AddComponent<Enemy1>();
        enemy1.gameObjects = new[] { Child("Eye", enemy, new Vector2(0, 0.7f)), Child("Range 1", enemy, new Vector2(0, 0.5f)), Child("Range 2", enemy, new Vector2(0, -0.3f)) };
        return enemy1;
    }
}
