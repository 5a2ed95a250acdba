/*
 * Drives a player built on a 60-wide ground box with simulated keys, axes and time. It checks
 * health, walking, running, crouching, climbing, platform drop, firing, death, and bullet or slash
 * hits on enemies. The constructor fixes difficulty at 1 and steps one frame, so every test starts
 * with a settled player at y = 1.5. X, Y, Health and Plays read the player's state, and Hold keeps
 * a key down for a span of simulated time. The tests fire clip events by name through Host.Call
 * right after the key that starts the clip.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 8–10: health, player control and weapons, on a floor whose top is at y = 0.5.
/// </summary>
public class PlayerTests : Scene
{
    readonly PlayerController player;

    /// <summary>
    /// Difficulty is set before the player is built because the first test expects hpMax to come
    /// out as 100 at difficulty 1. The single frame lets the player land before any test begins.
    /// </summary>
    public PlayerTests()
    {
        SettingData.difficulty = 1;
        Build.Box("Ground", new Vector2(0, 0), new Vector2(60, 1));
        player = Build.Player(new Vector2(0, 1.5f));
        Host.Step(Frame);
    }

    float X
    {
        get
        {
            return player.transform.position.x;
        }
    }

    float Y
    {
        get
        {
            return player.transform.position.y;
        }
    }

    HPController Health
    {
        get
        {
            return player.GetComponent<HPController>();
        }
    }

    /// <summary>
    /// Reads layer 0 of the animator at the given index. By the state names the tests use, index 0
    /// is the stance (crouch, stand, dead), 1 is the legs and 2 is the body.
    /// </summary>
    bool Plays(int animator, string state)
    {
        return player.animator[animator].GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    /// <summary>
    /// The key stays down for every frame of the span, so movement is measured over the whole time.
    /// It is released afterwards so the next step starts with no input.
    /// </summary>
    void Hold(string key, float seconds)
    {
        Input.Press(key);
        Host.Run(seconds);
        Input.Release(key);
    }

    // Job 8: health

    [Fact]
    public void DifficultySetsThePlayersMaximumAndDamageTakesItOff()
    {
        Assert.Equal(100f, Health.hpMax);
        Assert.Equal(100f, Health.hp);
        // Damage takes its amount straight off: 100 − 30 = 70.
        Health.Damage(30);
        Assert.Equal(70f, Health.hp);

        // With difficulty 0 in force when the new objects start, the Player-tagged one is expected
        // at 200. The untagged one keeps the 300 set on its hpMax.
        SettingData.difficulty = 0;
        GameObject other = new GameObject("Player 2") { tag = "Player" };
        HPController hp = other.AddComponent<HPController>();
        GameObject enemy = new GameObject("Enemy");
        HPController enemyHp = enemy.AddComponent<HPController>();
        enemyHp.hpMax = 300;
        Host.Step(Frame);
        Assert.Equal(200f, hp.hp);
        Assert.Equal(300f, enemyHp.hp);
    }

    // Job 9: player control

    [Fact]
    public void PlayerWalksJumpsAndLands()
    {
        Assert.True(player.isGround);
        Hold("d", 1);
        // One second of walking from x = 0 must cover 2.5 to 4 units.
        Assert.InRange(X, 2.5f, 4f);
        Assert.Equal(1, player.direction);
        Assert.True(Plays(1, "Player_Legs_Stand_Move"));

        Host.Run(1);
        float x = X;
        Hold("a", 0.5f);
        Assert.Equal(-1, player.direction);
        Assert.True(X < x);
        Host.Run(1);

        // Key holds w for one frame only, which is enough to start the jump. Half a second later
        // the player must be above y = 5, and two more seconds bring it back to rest at 1.5.
        Key("w");
        Host.Run(0.5f);
        Assert.True(Y > 5);
        Assert.True(Plays(1, "Player_Legs_Jump"));
        Host.Run(2);
        Assert.Equal(1.5f, Y, 2);
        Assert.True(player.isGround);
        Assert.True(Plays(1, "Player_Legs_Stand_Idle"));

        // A stick's small first push turns the player fully round, and back.
        Input.SetAxis("Horizontal", 0.05f);
        // The direction already flips one frame after each tiny push. Facing left shows as 180
        // degrees about y.
        Host.Step(Frame);
        Assert.Equal(1, player.direction);
        Input.SetAxis("Horizontal", -0.05f);
        Host.Step(Frame);
        Assert.Equal(-1, player.direction);
        Assert.Equal(180f, player.transform.eulerAngles.y, 1);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void RunningIsFasterDrainsStaminaAndRecoversAfterARest()
    {
        // Shift is held around the whole two-second walk, so all of it is a run. It must cover 8
        // to 12 units and take sp from 100 to 70.
        Input.Press("left shift");
        Hold("d", 2);
        Input.Release("left shift");
        Assert.InRange(X, 8f, 12f);
        Assert.Equal(70f, player.sp, 0);
        Assert.True(Plays(1, "Player_Legs_Stand_Run"));

        // sp must not rise in the first 0.9 s after the run ends, and must be back to 100 at two
        // seconds in total.
        Host.Run(0.9f);
        Assert.Equal(70f, player.sp, 0);
        Host.Run(1.1f);
        Assert.Equal(100f, player.sp, 0);

        // The run stops when stamina reaches 0, and walking goes on.
        player.sp = 1;
        Input.Press("left shift");
        Hold("d", 0.5f);
        Input.Release("left shift");
        // Starting from 1, half a second of running ends at exactly 0, and the legs fall back to
        // the walk state.
        Assert.Equal(0f, player.sp);
        Assert.True(Plays(1, "Player_Legs_Stand_Move"));
    }

    [Fact]
    public void CrouchSlowsBlocksTheJumpAndStaysDownUnderACeiling()
    {
        // While s is held a w press leaves y at 1.5, and a second of walking covers only 1 to 2
        // units, against 2.5 to 4 standing.
        Input.Press("s");
        Host.Step(Frame);
        Assert.True(Plays(0, "Player_Crouch"));
        Key("w");
        Host.Run(0.3f);
        Assert.Equal(1.5f, Y, 2);
        Hold("d", 1);
        Assert.InRange(X, 1f, 2f);
        Assert.True(Plays(1, "Player_Legs_Crouch_Move"));
        Input.Release("s");
        Host.Step(Frame);
        Assert.True(Plays(0, "Player_Stand"));

        // The ceiling sits over the player's current x with its underside at 3.2. After a short
        // crouch the player must still be crouched there with s released.
        Build.Box("Ceiling", new Vector2(X, 3.3f), new Vector2(4, 0.2f));
        Hold("s", 0.1f);
        Host.Run(0.5f);
        Assert.True(Plays(0, "Player_Crouch"));
    }

    [Fact]
    public void ALadderTriggerLetsThePlayerClimbWithoutGravityAndNotJump()
    {
        // A Ladder-tagged trigger spanning y 0 to 10 over x = 0. A single w press inside it must
        // not lift the player.
        Build.Box("Ladder", new Vector2(0, 5), new Vector2(1, 10), 2, "Ladder", true);
        Key("w");
        Host.Run(0.3f);
        Assert.Equal(1.5f, Y, 2);

        Hold("w", 1);
        Assert.True(Y > 3);
        Assert.True(player.isClimb);
        // With no key held, y must stay within 0.1 over a further second, so the climber neither
        // falls nor drifts.
        Host.Run(1);
        float y = Y;
        Host.Run(1);
        Assert.Equal(y, Y, 1);
        Assert.Equal(0f, player.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void SAndLeftShiftDropThroughAPlatformForOneSecond()
    {
        // A collider height that lands off the float grid, as a sprite's would.
        player.GetComponent<BoxCollider2D>().size = new Vector2(1, 1.8f);
        // The upper platform's top is at 5.6 + 0.25 = 5.85, and half of the 1.8 collider puts the
        // resting centre at 6.75. The lower platform's top, 2.85, gives 3.75, and the ground's
        // top, 0.5, gives 1.4.
        GameObject platform = Build.Box("Platform", new Vector2(0, 5.6f), new Vector2(6, 0.5f), 29, "Platform");
        platform.AddComponent<Platform>();
        Build.Box("Platform", new Vector2(0, 2.6f), new Vector2(6, 0.5f), 29, "Platform").AddComponent<Platform>();
        player.transform.position = new Vector2(0, 6.75f);
        Host.Run(0.5f);
        Assert.Equal(6.75f, Y, 2);

        // Left shift alone does nothing.
        Key("left shift");
        Host.Run(0.5f);
        Assert.Equal(6.75f, Y, 2);

        // Down onto the lower platform, then down again to the ground.
        for (int i = 0; i < 2; i++)
        {
            // Each pass taps shift for one frame while s is down, then allows 1.5 s to fall and
            // land. Two passes go through the upper platform, then the lower one, to the ground.
            Input.Press("s");
            Key("left shift");
            Input.Release("s");
            Host.Run(1.5f);
        }
        Assert.Equal(1.4f, Y, 2);
        // Put back on top after the drops, the player must rest on the platform again, so passing
        // through does not last.
        player.transform.position = new Vector2(0, 6.75f);
        Host.Run(0.5f);
        Assert.Equal(6.75f, Y, 2);
    }

    [Fact]
    public void FireSpendsARoundThroughTheClipEventAndReloadRefills()
    {
        // An M4A1EX holds the round that it sets in slot 0 each frame.
        player.gameObject.AddComponent<M4A1EX>().playerAmmo = player.gameObjects[0];
        // The PlayerBody on the body animator receives the clip events, which the test calls
        // itself right after the press.
        PlayerBody body = player.animator[2].GetComponent<PlayerBody>();
        Key("space");
        Assert.True(Plays(2, "Player_Body_Fire"));
        Host.Call(body, "AnimationEventFire1");
        Host.Call(body, "AnimationEventFire2");
        // Reload refills to 30, and one fire from full leaves 29. The round flies at 30 units per
        // second and must be gone within 1.5 s.
        Assert.Equal(29, player.ammo);
        PlayerAmmo bullet = Find<PlayerAmmo>();
        Assert.Equal(30f, bullet.GetComponent<Rigidbody2D>().velocity.x);
        Host.Run(1.5f);
        Assert.Null(Find<PlayerAmmo>());

        Key("r");
        Assert.True(Plays(2, "Player_Body_Reload"));
        Host.Call(body, "AnimationEventReload1");
        Host.Call(body, "AnimationEventReload2");
        Assert.Equal(30, player.ammo);

        // With no rounds left, space starts no fire.
        player.ammo = 0;
        Host.Run(1.1f);
        Key("space");
        Assert.False(Plays(2, "Player_Body_Fire"));

        // The slash's clip ends it, and the body goes back to idle.
        Key("e");
        Assert.True(Plays(2, "Player_Body_Slash"));
        Host.Call(body, "AnimationEventSlash");
        Host.Run(1.1f);
        Assert.True(Plays(2, "Player_Body_Idle"));
    }

    [Fact]
    public void ADeadPlayerPlaysTheDeadStatesAndStopsResponding()
    {
        // Setting hp to 0 and stepping one frame switches both animators to their dead states. A
        // second of d and a w press must then leave the player at x = 0, y = 1.5.
        Health.hp = 0;
        Host.Step(Frame);
        Assert.True(Plays(0, "Player_Dead"));
        Assert.True(Plays(1, "Player_Legs_Dead"));
        Hold("d", 1);
        Key("w");
        Host.Run(0.5f);
        Assert.Equal(0f, X, 1);
        Assert.Equal(1.5f, Y, 2);
    }

    // Job 10: player weapons

    [Fact]
    public void ABulletDamagesAndAlertsAnEnemyWithinRangeOnly()
    {
        // The enemy at x = 10 starts at 100 and must lose 10 to one bullet and become alert within
        // a second.
        Enemy1 near = Build.Enemy<Enemy1>("Enemy 1", new Vector2(10, 1.5f), 100);
        Host.Step(Frame);
        Host.Call(player.animator[2].GetComponent<PlayerBody>(), "AnimationEventFire1");
        Host.Run(1);
        Assert.Equal(90f, near.GetComponent<HPController>().hp);
        Assert.True(near.isAlert);

        // From x = 30 the same bullet must miss and vanish within 1.5 s, so its reach lies between
        // 10 and 30 units.
        near.transform.position = new Vector2(30, 1.5f);
        Host.Call(player.animator[2].GetComponent<PlayerBody>(), "AnimationEventFire1");
        Host.Run(1.5f);
        Assert.Equal(90f, near.GetComponent<HPController>().hp);
        Assert.Null(Find<PlayerAmmo>());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ABulletOnAWallLeavesASpark()
    {
        Build.Box("Wall", new Vector2(6, 3), new Vector2(1, 6));
        Host.Call(player.animator[2].GetComponent<PlayerBody>(), "AnimationEventFire1");
        Host.Run(0.5f);
        Assert.Null(Find<PlayerAmmo>());
        Assert.NotNull(Named("Spark(Clone)"));
    }

    [Fact]
    public void ASlashKillsAnUnalertedEnemyAndOnlyDamagesAnAlertedOne()
    {
        Enemy1 enemy = Build.Enemy<Enemy1>("Enemy 1", new Vector2(1.5f, 1.5f), 100);
        // The slash box overlaps the enemy at x = 1.5 and starts inactive, so it hits only when
        // switched on. Damage 25 takes an alert enemy from 100 to 75.
        GameObject slash = Build.Box("Slash", new Vector2(1, 1.5f), new Vector2(1.5f, 1), 8, "Untagged", true);
        slash.AddComponent<PlayerSlash>().damage = 25;
        slash.SetActive(false);
        Host.Step(Frame);

        enemy.isAlert = true;
        slash.SetActive(true);
        Host.Run(0.1f);
        Assert.Equal(75f, enemy.GetComponent<HPController>().hp);
        slash.SetActive(false);

        // Switching the slash off and on again makes a fresh entry. This time the unalerted enemy
        // must drop to 0 from one hit.
        enemy.isAlert = false;
        slash.SetActive(true);
        Host.Run(0.1f);
        Assert.Equal(0f, enemy.GetComponent<HPController>().hp);
    }
}
