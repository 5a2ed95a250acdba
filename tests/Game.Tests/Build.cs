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
    /// An enemy tagged "Enemy" on layer 9, 1 wide and 2 high, facing left, with what its script
    /// reads: gameObjects holds its eye, the heights of its two attack rows, its muzzle, the
    /// projectile prefab (a grenade for the Enemy3 scripts, else an EnemyAmmo round) and its sight
    /// line. Its melee strike is the child "Hit", which its attack clip shows.
    /// </summary>
    public static T Enemy<T>(string name, Vector2 position, float hp) where T : MonoBehaviour
    {
        GameObject enemy = Box(name, position, new Vector2(1, 2), 9, "Enemy");
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        Body(enemy);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<AudioSource>();
        External(enemy);
        enemy.AddComponent<HPController>().hpMax = hp;
        enemy.AddComponent<EnemyType>();
        T script = enemy.AddComponent<T>();

        GameObject projectile = Host.Prefab(typeof(T).Name.StartsWith("Enemy3") ? "Grenade" : "Enemy Ammo");
        projectile.layer = 11;
        projectile.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.1f);
        if (typeof(T) == typeof(Enemy3) || typeof(T) == typeof(Enemy3Backup))
        {
            Body(projectile, 2).drag = 1;
            GameObject explosion = Host.Prefab("Explosion");
            explosion.layer = 11;
            explosion.AddComponent<BoxCollider2D>().size = new Vector2(12, 4);
            explosion.GetComponent<BoxCollider2D>().isTrigger = true;
            explosion.AddComponent<EnemyDamage>().damage = 20;
            projectile.AddComponent<Enemy3Grenade>().explosion = explosion;
        }
        else
        {
            Body(projectile, 0);
            EnemyAmmo ammo = projectile.AddComponent<EnemyAmmo>();
            ammo.damage = 10;
            ammo.cg = 1;
            ammo.spark = Host.Prefab("Spark");
        }
        GameObject hit = Box("Hit", Vector2.zero, new Vector2(1.5f, 1), 11, "Enemy Damage", true);
        hit.transform.SetParent(enemy.transform);
        hit.transform.localPosition = new Vector2(1, 0.5f);
        hit.AddComponent<EnemyDamage>().damage = 10;
        hit.SetActive(false);
        GameObject sight = Child("Red Line", enemy, new Vector2(0.5f, 0.5f));
        sight.AddComponent<SpriteRenderer>().size = new Vector2(0, 0.1f);
        if (typeof(T) == typeof(Enemy5))
        {
            sight.AddComponent<Enemy5RedLine>().Enemy5 = enemy;
        }
        typeof(T).GetField("gameObjects").SetValue(script, new[]
        {
            Child("Eye", enemy, new Vector2(0, 0.7f)), Child("Range 1", enemy, new Vector2(0, 0.5f)), Child("Range 2", enemy, new Vector2(0, -0.3f)),
            Child("Muzzle", enemy, new Vector2(0.8f, 0.3f)), projectile, sight
        });
        return script;
    }
}
