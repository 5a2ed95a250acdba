/*
 * Drives each enemy script through patrol, sighting, attack and death by stepping the host one
 * frame at a time and reading back positions, animator states and HP. The constructor lays the
 * floor and places the shared player at x = 0. Enemy spawns a script chosen by name through
 * reflection and writes patrol and chase settings onto whichever of those fields that script
 * declares. Plays and RunUntil are the probes every test uses: Plays reads the animator's current
 * state name, and RunUntil steps until a condition holds or a time budget runs out.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 21: each enemy script rests, patrols, spots the player, chases, attacks through its clip's
/// events and dies, on a floor whose top is at y = 0.5.
/// </summary>
public class EnemyTests : Scene
{
    /// <summary>
    /// The one player for every test here; tests move it to put it in or out of an enemy's sight.
    /// </summary>
    readonly PlayerController player;

    public EnemyTests()
    {
        // The difficulty field is static, so each test sets it again here instead of inheriting
        // whatever an earlier test left.
        SettingData.difficulty = 1;
        // The floor spans x from -100 to 100, so every enemy position used here (40 to 83) stands
        // on it.
        Build.Box("Ground", new Vector2(0, 0), new Vector2(200, 1));
        player = Build.Player(new Vector2(0, 1.5f));
    }

    /// <summary>
    /// The enemy at x = 40 facing right, patrolling 5 to the right and back, chasing on sight; the
    /// older scripts take the same as numbers.
    /// </summary>
    static MonoBehaviour Enemy(string type, float x = 40)
    {
        // Resolves the script by name from the assembly that holds Enemy1, so the older "Backup"
        // scripts are reached from a plain string.
        Type script = typeof(Enemy1).Assembly.GetType(type);
        // Build.Enemy is generic, so it is closed over the runtime type and invoked by reflection.
        // The name takes the character after "Enemy", e.g. "Enemy3Backup" gives "Enemy 3", and
        // Plays prefixes animator state names with that name.
        MonoBehaviour enemy = (MonoBehaviour)typeof(Build).GetMethod("Enemy").MakeGenericMethod(script)
            .Invoke(null, new object[] { "Enemy " + type[5], new Vector2(x, 1.5f), 100f });
        enemy.transform.rotation = Quaternion.identity;
        // Only the fields a script declares are set, so one list serves scripts with different
        // field sets. The older scripts read these values as plain numbers.
        foreach (var field in new (string, object)[] { ("patrolMode", 2), ("patrolDuration", 1), ("patrolDirection", new Vector3(5, 0, 0)),
            ("chaseMode", 1), ("searchMode", 1), ("patrolTargetPosition", new Vector3(5, 0, 0)) })
        {
            var info = script.GetField(field.Item1);
            if (info != null)
            {
                // Convert.ChangeType cannot produce an enum, so enum fields go through
                // Enum.ToObject, e.g. 2 becomes the member whose value is 2. A Vector3 already
                // matches its field type and passes through unchanged.
                info.SetValue(enemy, info.FieldType.IsEnum ? Enum.ToObject(info.FieldType, field.Item2) : Convert.ChangeType(field.Item2, info.FieldType));
            }
        }
        return enemy;
    }

    static bool Plays(MonoBehaviour enemy, string state)
    {
        // State names carry the object's name, e.g. "Enemy 1_Stand_Attack".
        return enemy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(enemy.name + "_" + state);
    }

    /// <summary>
    /// Counts 60 steps per second, so 8 seconds allows at most 480 steps. The check runs before
    /// each step and once more at the end, so a condition met on the last step still counts.
    /// </summary>
    static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            Host.Step(Frame);
        }
        return done();
    }

    [Theory]
    [InlineData("Enemy1", "Hit", "AnimationEventAttack1", "AnimationEventAttack2")]
    [InlineData("Enemy2", "AnimationEventAttack1", "AnimationEventAttack2", "AnimationEventAttack3", "AnimationEventAttack4")]
    [InlineData("Enemy3", "AnimationEventAttack1", "AnimationEventAttack2", "AnimationEventAttack3")]
    [InlineData("Enemy4", "AnimationEventAttack1", "AnimationEventAttack2", "AnimationEventAttack3", "AnimationEventAttack4")]
    [InlineData("Enemy5", "AnimationEventAttack1", "AnimationEventAttack2", "AnimationEventAttack3")]
    [InlineData("Enemy1Backup", "Hit", "AnimationEventFire")]
    [InlineData("Enemy3Backup", "AnimationEventFire1", "AnimationEventFire2")]
    [InlineData("Enemy4Backup", "AnimationEventFire1", "AnimationEventFire2", "AnimationEventFire3")]
    public void AnEnemyPatrolsSpotsThePlayerAttacksAndDies(string type, params string[] clipEvents)
    {
        MonoBehaviour enemy = Enemy(type);
        float farthest = 0;
        // 240 steps is 4 s of patrol, with the rightmost x recorded on each step.
        for (int i = 0; i < 240; i++)
        {
            Host.Step(Frame);
            farthest = Math.Max(farthest, enemy.transform.position.x);
        }
        // The patrol target is 5 right of x = 40, so the walk must peak near 45. The final x may
        // lie anywhere on the way back.
        Assert.InRange(farthest, 43, 46);
        Assert.InRange(enemy.transform.position.x, 39, 46);
        Assert.Contains(enemy.name + "_Stand_Move", enemy.GetComponent<Animator>().played);

        // The player is moved off the enemy's patrol, and sighting plus chase must reach the
        // attack state within 8 s.
        player.transform.position = new Vector2(20, 1.5f);
        Assert.True(RunUntil(() => Plays(enemy, "Stand_Attack"), 8));
        // The attack clip's events are fired in order, one step apart. For the scripts listed with
        // "Hit", the attack lands through a child "Hit" object, which is switched on instead of
        // called.
        foreach (string clipEvent in clipEvents)
        {
            if (clipEvent == "Hit")
            {
                enemy.transform.Find("Hit").gameObject.SetActive(true);
            }
            else
            {
                Host.Call(enemy, clipEvent);
            }
            Host.Step(Frame);
        }
        // The strikes get 2.5 s to land before the player's HP is read.
        Host.Run(2.5f);
        Assert.True(player.GetComponent<HPController>().hp < 100);

        // Zero HP must deactivate the enemy within 2 s. An exception recorded on any step since
        // the test began also fails it.
        enemy.GetComponent<HPController>().hp = 0;
        Host.Run(2);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void APlayerBehindIsNotSpottedOneAheadIsAndTheAlertEndsBeyondThirty()
    {
        Enemy1 enemy = (Enemy1)Enemy("Enemy1");
        // Idle patrol keeps the enemy at x = 40, still facing right.
        enemy.patrolMode = Enemy1.partrolModeEnum.Idle;
        // The player stands 10 behind the enemy, so 2 s pass without an alert.
        player.transform.position = new Vector2(30, 1.5f);
        Host.Run(2);
        Assert.False(enemy.isAlert);

        // Now the player stands 15 ahead, inside the enemy's sight.
        player.transform.position = new Vector2(55, 1.5f);
        Host.Run(0.5f);
        Assert.True(enemy.isAlert);

        // An idle chase keeps the enemy from following, so only the distance changes: the player
        // at 80 is 40 away, beyond thirty.
        enemy.chaseMode = Enemy1.chaseModeEnum.Idle;
        player.transform.position = new Vector2(80, 1.5f);
        Host.Run(1);
        Assert.False(enemy.isAlert);
    }

    /// <summary>
    /// Set to stand once it sees the player (chase or search mode 0), an enemy that was walking its
    /// patrol stops.
    /// </summary>
    [Theory]
    [InlineData("Enemy1", "chaseMode", 0.5f)]
    [InlineData("Enemy1Backup", "searchMode", 1.6f)]
    public void AnEnemySetToStandOnSightStopsWalking(string type, string mode, float walking)
    {
        MonoBehaviour enemy = Enemy(type);
        var info = enemy.GetType().GetField(mode);
        // Mode 0 is written as the enum member with value 0, or as a plain 0 for the older
        // scripts.
        info.SetValue(enemy, info.FieldType.IsEnum ? Enum.ToObject(info.FieldType, 0) : 0);
        Host.Run(walking);
        // The player is placed 18 ahead of wherever the patrol has brought the enemy.
        player.transform.position = new Vector2(enemy.transform.position.x + 18, 1.5f);
        Host.Run(1);
        float x = enemy.transform.position.x;
        Host.Run(1);
        // After a second to react, the next second may not move the enemy; positions are compared
        // at one decimal place.
        Assert.Equal(x, enemy.transform.position.x, 1);
    }

    [Theory]
    [InlineData("Enemy1Backup")]
    [InlineData("Enemy3Backup")]
    [InlineData("Enemy4Backup")]
    public void AnOlderEnemyPatrollingOnALadderInTheAirKeepsItsHeight(string type)
    {
        MonoBehaviour enemy = Enemy(type);
        // The enemy starts in the air, 4.5 above where it would stand on the floor.
        enemy.transform.position = new Vector2(40, 6);
        // A trigger on layer 2 tagged "Ladder", spanning x 37 to 47 and y 1 to 15, so it encloses
        // the enemy's start.
        Build.Box("Ladder", new Vector2(42, 8), new Vector2(10, 14), 2, "Ladder", true);
        Host.Run(3);
        Assert.True(enemy.transform.position.x > 42);
        // A y between 5.5 and 6.5 means the enemy walked along without falling; a fall would end
        // near y = 1.5.
        Assert.InRange(enemy.transform.position.y, 5.5f, 6.5f);
    }

    [Fact]
    public void BeyondFiftyAnEnemyRestsInPlace()
    {
        // At x = 60 the enemy is 60 from the player at x = 0.
        Enemy1 enemy = (Enemy1)Enemy("Enemy1", 60);
        Host.Run(3);
        Assert.Equal(60f, enemy.transform.position.x, 1);
        Assert.True(Plays(enemy, "Stand_Idle"));
        // The played list records every state entered, so the enemy must never have started
        // walking.
        Assert.DoesNotContain("Enemy 1_Stand_Move", enemy.GetComponent<Animator>().played);
    }

    [Fact]
    public void AWallOrATrapAheadTurnsAPatrolBack()
    {
        MonoBehaviour walled = Enemy("Enemy1");
        // The wall covers x 42.5 to 43.5 and rises from the floor across the patrol path toward
        // 45.
        Build.Box("Wall", new Vector2(43, 5), new Vector2(1, 9));
        // 4 s first, so the patrol has turned at the wall at least once before the watched span.
        Host.Run(4);
        float farthest = 0;
        for (int i = 0; i < 240; i++)
        {
            Host.Step(Frame);
            farthest = Math.Max(farthest, walled.transform.position.x);
        }
        // Over the next 240 steps the enemy never reaches the wall's face at 42.5.
        Assert.True(farthest < 42.5f);
        Assert.True(walled.transform.position.x < 41.5f);

        MonoBehaviour trapped = Enemy("Enemy2", 80);
        // Spikes tagged "Trap" sit on the floor at x 82.5 to 83.5, inside Enemy2's patrol toward
        // 85.
        Build.Box("Spikes", new Vector2(83, 0.75f), new Vector2(1, 0.5f), 0, "Trap");
        player.transform.position = new Vector2(40, 1.5f);
        farthest = 0;
        for (int i = 0; i < 360; i++)
        {
            Host.Step(Frame);
            farthest = Math.Max(farthest, trapped.transform.position.x);
        }
        // Over 6 s (360 steps) the enemy stays short of the spikes' edge.
        Assert.True(farthest < 82);
    }
}
