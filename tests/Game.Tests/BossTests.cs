/*
 * Drives three boss fights frame by frame against one player and checks each boss's attacks, the
 * damage they deal and what its death unlocks. xUnit creates a new instance for each test, so the
 * constructor's arena, camera, music object and player are rebuilt for every fight. The Boss,
 * Door, Projectile and Blast builders assemble a boss's objects. Each fight's builder then wires
 * the prefabs into the boss script's gameObjects array in the order that script reads them. Since
 * no clip plays its own events, the tests call them by name, and Await does the same for clips
 * passed to it while it steps toward a wanted state.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 22: the boss fights, in an arena whose floor top is at y = 200.5 between x = 500 and 600,
/// as the boss levels place them. The clips' events and the particles' hits are the host's.
/// </summary>
public class BossTests : Scene
{
    readonly PlayerController player;
    readonly BGMController bgm;

    public BossTests()
    {
        // The returned BGM object's AudioSource clip is checked later to see the switch to the
        // "BGM Boss" track.
        bgm = TitleScene.Core("BGM Stage", "BGM Boss");
        new GameObject("Main Camera").AddComponent<CameraController>();
        // A box centred at y = 200 and 1 high has its top at 200.5; 100 wide about x = 550 spans
        // 500 to 600.
        Build.Box("Ground", new Vector2(550, 200), new Vector2(100, 1));
        // The player is 2 high, so centring it at 201.5 puts its bottom at 200.5, standing on the
        // floor.
        player = Build.Player(new Vector2(530, 201.5f));
    }

    HPController Health
    {
        get
        {
            // Read fresh on each use so the assertions see the current hp after each hit.
            return player.GetComponent<HPController>();
        }
    }

    static GameObject Door(string name)
    {
        // The door sits at the arena's left edge (x = 500), on layer 2 as a trigger, 5 high from y
        // = 200.5 to 205.5.
        GameObject door = Build.Box(name, new Vector2(500, 203), new Vector2(2, 5), 2, "Untagged", true);
        door.AddComponent<AudioSource>();
        // SideDoor is given three objects, named for its closed, left and right looks.
        door.AddComponent<SideDoor>().Door = new[] { new GameObject("Closed"), new GameObject("Left"), new GameObject("Right") };
        return door;
    }

    static GameObject Boss(string name, float hp)
    {
        // Centred at y = 202 and 3 high, the boss also stands on the floor top at 200.5, 40 units
        // right of the player.
        GameObject boss = Build.Box(name, new Vector2(570, 202), new Vector2(2, 3), 9, "Enemy");
        // A 180° turn about y faces the boss left, toward the player, as Build.Enemy does for
        // ordinary enemies.
        boss.transform.rotation = Quaternion.Euler(0, 180, 0);
        Build.Body(boss);
        boss.AddComponent<Animator>();
        boss.AddComponent<SpriteRenderer>();
        Build.External(boss);
        // hpMax sets the boss's health; the tests later force hp to 0 to trigger its death.
        boss.AddComponent<HPController>().hpMax = hp;
        return boss;
    }

    /// <summary>
    /// A projectile prefab on the enemies' ammo layer.
    /// </summary>
    static GameObject Projectile(string name, float gravity)
    {
        GameObject projectile = Host.Prefab(name);
        projectile.layer = 11;
        projectile.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        // The gravity scale decides the arc: 0 flies straight (bullets, rockets), 1 or 2 falls
        // (mines, grenades).
        Build.Body(projectile, gravity);
        return projectile;
    }

    /// <summary>
    /// A projectile's blast, which hurts the player.
    /// </summary>
    static GameObject Blast(string name)
    {
        GameObject blast = Host.Prefab(name + " Explosion");
        blast.layer = 11;
        // The 6 by 6 trigger lets the blast reach the player without being an exact hit.
        blast.AddComponent<BoxCollider2D>().size = new Vector2(6, 6);
        blast.GetComponent<BoxCollider2D>().isTrigger = true;
        return blast;
    }

    static bool Plays(GameObject boss, string state)
    {
        // Only layer 0 of the Animator is checked, by state name.
        return boss.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    /// <summary>
    /// Plays until the boss shows that state, calling the events of the other attacks' clips as
    /// they come, in order, as the clips would.
    /// </summary>
    static bool Await(MonoBehaviour boss, string state, float seconds, params string[] clips)
    {
        // At most seconds * 60 steps are taken, so Await(boss, ..., 8) gives up after 480; it also
        // stops at once when the state is already showing.
        for (int i = 0; i < seconds * 60 && !Plays(boss.gameObject, state); i++)
        {
            foreach (string clip in clips)
            {
                // Each clip string is "state|event|event...": the first part is the state to
                // watch, the rest are the events to call.
                string[] events = clip.Split('|');
                if (Plays(boss.gameObject, events[0]))
                {
                    // The events are called on every step the boss is still in that state, not
                    // once per clip, so attacks that end on an event can finish.
                    foreach (string clipEvent in events[1..])
                    {
                        Host.Call(boss, clipEvent);
                    }
                }
            }
            Host.Step(Frame);
        }
        // Returns whether the state was reached, which the callers assert.
        return Plays(boss.gameObject, state);
    }

    static int Count(string name)
    {
        // Matches the exact name, so instantiated prefabs must be counted as "Name(Clone)".
        return Host.Objects().FindAll(g => g.name == name).Count;
    }

    // Boss 3

    Boss3 Boss3(out GameObject flame)
    {
        // Boss 3 reads gameObjects as flame then grenade; the flame child sits 1.5 ahead of the
        // boss at mouth height.
        GameObject boss = Boss("Boss 3", 300);
        Boss3 boss3 = boss.AddComponent<Boss3>();
        boss3.door = Door("Door");
        flame = Build.Child("Flame", boss, new Vector2(1.5f, 0.5f));
        flame.AddComponent<ParticleSystem>();
        Boss3Smoke flameDamage = flame.AddComponent<Boss3Smoke>();
        flameDamage.damage = 15;
        flameDamage.cg = 11;

        GameObject grenade = Projectile("Smoke Grenade", 2);
        grenade.AddComponent<SpriteRenderer>();
        Boss3SmokeGrenade smokeGrenade = grenade.AddComponent<Boss3SmokeGrenade>();
        smokeGrenade.smoke = Build.Child("Smoke", grenade, Vector2.zero);
        smokeGrenade.smoke.AddComponent<ParticleSystem>();
        smokeGrenade.smokeCollision = Build.Child("Smoke Collision", grenade, Vector2.zero);
        smokeGrenade.smokeCollision.AddComponent<ParticleSystem>();
        // The grenade's smoke collision hurts for 5, against the flame's 15 and its cg of 11.
        smokeGrenade.smokeCollision.AddComponent<Boss3Smoke>().damage = 5;
        boss3.gameObjects = new[] { flame, grenade };
        return boss3;
    }

    [Fact]
    public void Boss3LocksTheDoorBurnsNearThrowsSmokeFarStrikesCloseAndDies()
    {
        Boss3 boss = Boss3(out GameObject flame);
        // The first frame locks the door; the music switch is only checked a frame later.
        Host.Step(Frame);
        Assert.True(boss.door.GetComponent<SideDoor>().isLock);
        Host.Step(Frame);
        Assert.Equal("BGM Boss", bgm.GetComponent<AudioSource>().clip.name);

        // It comes on, and within 10 of the player burns it; the particles' hits are the host's.
        Host.Run(2);
        Assert.True(Plays(boss.gameObject, "Boss 3_Move"));
        Assert.True(Await(boss, "Boss 3_Attack 1", 8));
        // The approach stops with the boss between 2 and 10 units right of the player.
        Assert.InRange(boss.transform.position.x - player.transform.position.x, 2, 10);
        Host.Call(boss, "AnimationEventAttack1a");
        Host.Call(boss, "AnimationEventAttack1b");
        Assert.True(flame.GetComponent<ParticleSystem>().isEmitting);
        Host.Call(flame.GetComponent<Boss3Smoke>(), "OnParticleCollision", player.gameObject);
        // 85 is what is left after the flame's damage of 15, and the flame's cg of 11 is passed to
        // the player.
        Assert.Equal(85f, Health.hp);
        Assert.Equal(11, player.GetComponent<CG>().cg);
        Host.Call(boss, "AnimationEventAttack1c");
        Host.Call(boss, "AnimationEventAttack1d");
        Assert.False(flame.GetComponent<ParticleSystem>().isEmitting);

        // Beyond 10, once its 15 s cooldown is over: a smoke grenade over the wall that stops it.
        player.transform.position = new Vector2(boss.transform.position.x - 20, 201.5f);
        // The wall stands 3 left of the boss and reaches from 200.5 to 209.5, between the boss and
        // the player 20 away.
        GameObject wall = Build.Box("Wall", new Vector2(boss.transform.position.x - 3, 205), new Vector2(1, 9));
        // Attacks 1 and 3 end on their last events, so Await calls those events whenever the boss
        // shows those clips.
        Assert.True(Await(boss, "Boss 3_Attack 2", 10, "Boss 3_Attack 1|AnimationEventAttack1d", "Boss 3_Attack 3|AnimationEventAttack3b"));
        Host.Call(boss, "AnimationEventAttack2a");
        Host.Call(boss, "AnimationEventAttack2b");
        Host.Call(boss, "AnimationEventAttack2c");
        Assert.Equal(1, Count("Smoke Grenade(Clone)"));

        // Close: the strike.
        wall.SetActive(false);
        // At 1.5 units the player is inside the strike range, so within 0.2 s the boss switches to
        // Attack 3.
        player.transform.position = new Vector2(boss.transform.position.x - 1.5f, 201.5f);
        Host.Run(0.2f);
        Assert.True(Plays(boss.gameObject, "Boss 3_Attack 3"));
        Host.Call(boss, "AnimationEventAttack3a");
        Host.Call(boss, "AnimationEventAttack3b");

        boss.GetComponent<HPController>().hp = 0;
        Host.Step(Frame);
        Assert.False(boss.door.GetComponent<SideDoor>().isLock);
        // The dead boss is moved to layer 27.
        Assert.Equal(27, boss.gameObject.layer);
        Host.Run(1.1f);
        Assert.False(boss.gameObject.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Boss3ThrowsMoreGrenadesBelowItsThresholdsAndTheSmokeLastsTenSeconds()
    {
        Boss3 boss = Boss3(out GameObject flame);
        Host.Step(Frame);
        // Setting hp first makes each Attack 2b event read the lower health, and the count is then
        // checked across both throws.
        foreach (float hp in new[] { 150f, 50f })
        {
            boss.GetComponent<HPController>().hp = hp;
            Host.Call(boss, "AnimationEventAttack2b");
        }
        Assert.Equal(5, Count("Smoke Grenade(Clone)"));

        GameObject grenade = Host.Objects().Find(g => g.name == "Smoke Grenade(Clone)");
        ParticleSystem smoke = grenade.transform.Find("Smoke Collision").GetComponent<ParticleSystem>();
        // The smoke starts between 0.9 and 1.1 s after the throw, and the hit costs 5, leaving 95.
        Host.Run(0.9f);
        Assert.False(smoke.isEmitting);
        Host.Run(0.2f);
        Assert.True(smoke.isEmitting);
        Host.Call(smoke.GetComponent<Boss3Smoke>(), "OnParticleCollision", player.gameObject);
        Assert.Equal(95f, Health.hp);
        // After 10.9 s it still emits and after 11.1 s it has stopped; by 14.7 s every grenade is
        // gone.
        Host.Run(9.8f);
        Assert.True(smoke.isEmitting);
        Host.Run(0.2f);
        Assert.False(smoke.isEmitting);
        Host.Run(3.6f);
        Assert.Equal(0, Count("Smoke Grenade(Clone)"));
    }

    // Boss 4

    Boss4 Boss4()
    {
        GameObject boss = Boss("Boss 4", 360);
        Boss4 boss4 = boss.AddComponent<Boss4>();
        boss4.ladder = Build.Box("Ladder", new Vector2(590, 205), new Vector2(1, 10), 2, "Ladder", true);
        // FreezeAll holds the ladder in place while the boss lives.
        Build.Body(boss4.ladder, 0).constraints = RigidbodyConstraints2D.FreezeAll;
        GameObject bullet = Projectile("Boss Bullet", 0);
        EnemyAmmo ammo = bullet.AddComponent<EnemyAmmo>();
        ammo.damage = 10;
        ammo.spark = Host.Prefab("Spark");
        GameObject mine = Projectile("Mine", 1);
        GameObject blast = Blast("Mine");
        blast.AddComponent<Explosion>().damage = 30;
        mine.AddComponent<Animator>();
        mine.AddComponent<Boss4Mine>().explosion = blast;
        // Boss 4 reads gameObjects as muzzle, bullet prefab, then mine prefab.
        boss4.gameObjects = new[] { Build.Child("Muzzle", boss, new Vector2(1.2f, 0.5f)), bullet, mine };
        return boss4;
    }

    [Fact]
    public void Boss4KeepsItsDistanceShootsThenLaysMinesAndFreesTheLadderWhenItDies()
    {
        Boss4 boss = Boss4();
        Host.Run(1);
        Assert.True(Plays(boss.gameObject, "Boss 4_Move"));
        Host.Run(2.1f);
        Assert.True(Plays(boss.gameObject, "Boss 4_Attack 1"));
        // Starting at 570, the boss has moved left and stopped between 560 and 566, about 30 units
        // from the player.
        Assert.InRange(boss.transform.position.x, 560, 566);

        // The player is moved into the bullet's path; the 10 damage of one round leaves 90.
        player.transform.position = new Vector2(550, 201.5f);
        Host.Call(boss, "AnimationEventAttack1a");
        Host.Call(boss, "AnimationEventAttack1b");
        Host.Call(boss, "AnimationEventAttack1c");
        Host.Run(1);
        Assert.Equal(90f, Health.hp);
        player.transform.position = new Vector2(530, 201.5f);

        // After 10 s, the mines: one above its thresholds.
        Assert.True(Await(boss, "Boss 4_Attack 3", 12, "Boss 4_Attack 1|AnimationEventAttack1c"));
        Host.Call(boss, "AnimationEventAttack3a");
        Host.Call(boss, "AnimationEventAttack3b");
        Host.Call(boss, "AnimationEventAttack3c");
        Assert.Equal(1, Count("Mine(Clone)"));

        boss.GetComponent<HPController>().hp = 0;
        Host.Step(Frame);
        // On death, FreezeAll is replaced by FreezePositionX with FreezeRotation, which lets the
        // ladder move vertically.
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation, boss.ladder.GetComponent<Rigidbody2D>().constraints);
        Host.Run(1.1f);
        Assert.False(boss.gameObject.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Boss4LaysMoreMinesBelowItsThresholdsWhichGoOffNearThePlayerOrAfterTenSeconds()
    {
        Boss4 boss = Boss4();
        Host.Step(Frame);
        // At 200 hp one Attack 3b lays 2 mines; at 100 hp another lays 3 more, making 5.
        boss.GetComponent<HPController>().hp = 200;
        Host.Call(boss, "AnimationEventAttack3b");
        Assert.Equal(2, Count("Mine(Clone)"));
        boss.GetComponent<HPController>().hp = 100;
        Host.Call(boss, "AnimationEventAttack3b");
        Assert.Equal(5, Count("Mine(Clone)"));

        GameObject far = UnityEngine.Object.Instantiate(boss.gameObjects[2], new Vector3(590, 201), Quaternion.identity);
        // The near mine is 3 units from the player at 530; the far one is 60 away at 590.
        GameObject near = UnityEngine.Object.Instantiate(boss.gameObjects[2], new Vector3(533, 201), Quaternion.identity);
        Host.Run(1.9f);
        // The near mine's animator is still at speed 0 at 1.9 s and starts by 2.4 s, while the far
        // one stays at 0.
        Assert.Equal(0f, near.GetComponent<Animator>().speed);
        Host.Run(0.5f);
        Assert.Equal(1f, near.GetComponent<Animator>().speed);
        Assert.Equal(0f, far.GetComponent<Animator>().speed);
        Host.Call(near.GetComponent<Boss4Mine>(), "AnimationEventExplosion");
        Host.Run(0.1f);
        // The mine's 30 damage leaves 70, and Unity's overloaded == reports the destroyed mine as
        // null.
        Assert.Equal(70f, Health.hp);
        Assert.True(near == null);

        Host.Run(8);
        // The far mine starts on its own after about 10.4 s in all.
        Assert.Equal(1f, far.GetComponent<Animator>().speed);
    }

    // Boss 5

    [Fact]
    public void Boss5FiresItsThreeRocketAttacksByCooldownAndItsDeathUnlocksTheEnding()
    {
        // Registered so the scene can be found by name when the ending loads; its build adds
        // nothing.
        SceneManager.AddScene("Ending", () => { });
        GameObject bossObject = Boss("Boss 5", 500);
        Boss5 boss = bossObject.AddComponent<Boss5>();
        boss.door = new[] { Door("Door A"), Door("Door B") };
        GameObject[] rockets = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            rockets[i] = Projectile("Rocket " + (i + 1), 0);
            GameObject blast = Blast("Rocket " + (i + 1));
            Boss5Explosion explosion = blast.AddComponent<Boss5Explosion>();
            explosion.damage = 10;
            explosion.cg = 12;
            // The rocket scripts are looked up in the game's assembly by name, Boss5Rocket1 to 3,
            // and their public explosion field is set by reflection.
            Type rocket = typeof(Boss5).Assembly.GetType("Boss5Rocket" + (i + 1));
            rocket.GetField("explosion").SetValue(rockets[i].AddComponent(rocket), blast);
        }
        // Boss 5 reads gameObjects as launcher, then the three rocket prefabs in attack order.
        boss.gameObjects = new[] { Build.Child("Launcher", bossObject, new Vector2(1.5f, 1)), rockets[0], rockets[1], rockets[2] };
        Host.Step(Frame);
        Assert.True(boss.door[1].GetComponent<SideDoor>().isLock);

        // The first attack waits until between 4.9 and 5.1 s.
        Host.Run(4.9f);
        Assert.True(Plays(bossObject, "Boss 5_Idle"));
        Host.Run(0.2f);
        Assert.True(Plays(bossObject, "Boss 5_Attack 1"));
        Host.Call(boss, "AnimationEventAttack1a");
        Host.Call(boss, "AnimationEventAttack1b");
        Assert.True(Await(boss, "Boss 5_Attack 2", 8, "Boss 5_Attack 1|AnimationEventAttack1b"));
        // A rocket-1 blast deals 10 and sets cg 12, leaving 90.
        Assert.Equal(90f, Health.hp);
        Assert.Equal(12, player.GetComponent<CG>().cg);
        Host.Call(boss, "AnimationEventAttack2a");
        Host.Call(boss, "AnimationEventAttack2b");
        Assert.True(Await(boss, "Boss 5_Attack 3", 25, "Boss 5_Attack 1|AnimationEventAttack1b", "Boss 5_Attack 2|AnimationEventAttack2b"));
        Assert.True(Health.hp <= 80);
        Host.Call(boss, "AnimationEventAttack3a");
        // Attack 3a fires seven rocket-3 clones at once.
        Assert.Equal(7, Count("Rocket 3(Clone)"));
        Host.Call(boss, "AnimationEventAttack3b");

        boss.GetComponent<HPController>().hp = 0;
        Host.Step(Frame);
        Assert.True(GameData.cg[0]);
        // The death waits 3.1 s before loading; the extra frame is needed because SceneManager
        // only applies a pending load at a frame's end or start.
        Host.Run(3.1f);
        Host.Step(Frame);
        Assert.Equal("Ending", SceneManager.GetActiveScene().name);
    }
}
