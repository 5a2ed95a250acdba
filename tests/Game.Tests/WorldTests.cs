/*
 * Builds small levels on a 200-wide ground box and checks the player's use of items, doors,
 * switches, lifts, hazards and moving things. Most fixtures come from Trigger, a trigger box with
 * an AudioSource. Walk teleports the player into or out of one, and a q press through Key is the
 * use action. Items exposes the player's item slots, which the tests fill with keyPrefab directly.
 * LastSound reads the last clip an object played, so each sound check follows the step that should
 * have caused it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 17–20: items, doors and switches, hazards and moving things, with the player walking into
/// their triggers (layer 2) and pressing q, on a floor whose top is at y = 0.5.
/// </summary>
public class WorldTests : Scene
{
    readonly PlayerController player;
    readonly GameObject keyPrefab;

    /// <summary>
    /// The key prefab is registered under Prefabs/Key so it can be found by that path. Difficulty 1
    /// gives the player 100 hp.
    /// </summary>
    public WorldTests()
    {
        SettingData.difficulty = 1;
        Build.Box("Ground", new Vector2(0, 0), new Vector2(200, 1));
        player = Build.Player(new Vector2(0, 1.5f));
        keyPrefab = Host.Prefab("Key");
        keyPrefab.AddComponent<Item>().sprite = new Sprite("Key", new Rect(0, 0, 32, 32));
        Resources.Add("Prefabs/Key", keyPrefab);
    }

    HPController Health
    {
        get
        {
            return player.GetComponent<HPController>();
        }
    }

    GameObject[] Items
    {
        get
        {
            return player.GetComponent<PlayerItem>().item;
        }
    }

    /// <summary>
    /// Teleporting means only trigger enter and exit matter. The 0.1 s lets those events and any
    /// response run.
    /// </summary>
    void Walk(float x)
    {
        player.transform.position = new Vector2(x, 1.5f);
        Host.Run(0.1f);
    }

    /// <summary>
    /// Centred at y = 3 and 5 tall, the box spans y 0.5 to 5.5, from the floor top up past a
    /// standing player.
    /// </summary>
    static GameObject Trigger(string name, float x, float width = 2)
    {
        GameObject trigger = Build.Box(name, new Vector2(x, 3), new Vector2(width, 5), 2, "Untagged", true);
        trigger.AddComponent<AudioSource>();
        return trigger;
    }

    static AudioClip[] Clips(params string[] names)
    {
        return System.Array.ConvertAll(names, n => new AudioClip(n));
    }

    /// <summary>
    /// Null when nothing has played yet; otherwise the last recorded clip name.
    /// </summary>
    static string LastSound(GameObject source)
    {
        var played = source.GetComponent<AudioSource>().played;
        return played.Count == 0 ? null : played[played.Count - 1];
    }

    // Job 17: items

    [Fact]
    public void QInsideAnItemTakesItIntoTheFirstEmptySlotButNotWhenFull()
    {
        // The key sits at x = 5 while the player is at 0, so q does nothing. At x = 5, with slot 0
        // filled, the pickup goes to slot 1.
        GameObject key = Trigger("Key", 5);
        key.AddComponent<Item>().audioClip = new AudioClip("Pick Up");
        Host.Step(Frame);
        Key("q");
        Assert.True(key.activeSelf);

        Walk(5);
        Items[0] = keyPrefab;
        Key("q");
        Assert.Same(keyPrefab, Items[1]);
        Assert.False(key.activeSelf);
        Assert.Equal("Pick Up", LastSound(player.gameObject));

        // Empty slots close up, in order.
        Items[0] = null;
        // One frame after slot 0 is cleared, the held key has moved down from slot 1 and slot 1 is
        // empty.
        Host.Step(Frame);
        Assert.Same(keyPrefab, Items[0]);
        Assert.Null(Items[1]);

        GameObject second = Trigger("Key", 5);
        second.AddComponent<Item>();
        // With every slot filled, q must leave the second key in place.
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i] = keyPrefab;
        }
        Host.Run(0.1f);
        Key("q");
        Assert.True(second.activeSelf);
    }

    [Fact]
    public void AFirstAidKitRestoresFullHealthOnlyWhileAlive()
    {
        GameObject kit = Trigger("First Aid Kit", 0);
        kit.AddComponent<FirstAidKit>().audioClip = new AudioClip("Heal");
        Host.Run(0.1f);
        // At 30 the kit restores 100 and disappears. At 0 it must not heal and stays active.
        Health.hp = 30;
        Key("q");
        Assert.Equal(100f, Health.hp);
        Assert.False(kit.activeSelf);

        GameObject other = Trigger("First Aid Kit", 0);
        other.AddComponent<FirstAidKit>();
        Host.Run(0.1f);
        Health.hp = 0;
        Key("q");
        Assert.Equal(0f, Health.hp);
        Assert.True(other.activeSelf);
    }

    // Job 18: doors and switches

    FrontDoor FrontDoor(string name, float x, bool isLock)
    {
        // The collider is cut to 4 tall. The clips are given in the order Locked, Unlock, Open,
        // Close, and keyPrefab is the item the door asks for.
        GameObject door = Trigger(name, x, 2);
        door.GetComponent<BoxCollider2D>().size = new Vector2(2, 4);
        FrontDoor frontDoor = door.AddComponent<FrontDoor>();
        frontDoor.audioClip = Clips("Locked", "Unlock", "Open", "Close");
        frontDoor.item = keyPrefab;
        frontDoor.isLock = isLock;
        return frontDoor;
    }

    [Fact]
    public void ALockedFrontDoorTakesItsKeyThenTheFadeMovesThePlayerToTheOtherDoor()
    {
        // The door's fade needs a Color Screen object, whose animator must enter Color Screen_Fade
        // In.
        GameObject screen = new GameObject("Color Screen");
        screen.AddComponent<Animator>();
        screen.AddComponent<ColorScreenController>();
        FrontDoor a = FrontDoor("Door A", 5, true);
        FrontDoor b = FrontDoor("Door B", 50, true);
        a.door = b.gameObject;
        b.door = a.gameObject;
        Walk(5);

        Key("q");
        Assert.Equal("Locked", LastSound(a.gameObject));
        Assert.True(a.isLock);

        // With the key in slot 2, q unlocks both linked doors at once, plays Unlock and empties
        // that slot.
        Items[2] = keyPrefab;
        Key("q");
        Assert.Equal("Unlock", LastSound(a.gameObject));
        Assert.False(a.isLock);
        Assert.False(b.isLock);
        Assert.Null(Items[2]);

        // The third q starts the fade. By 1.1 s the player stands at the other door's x = 50, and
        // two seconds later door A has played Close.
        Key("q");
        Assert.True(screen.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Color Screen_Fade In"));
        Host.Run(1.1f);
        Assert.Equal(50f, player.transform.position.x, 1);
        Assert.Equal(1.5f, player.transform.position.y, 1);
        Host.Run(2);
        Assert.Equal("Close", LastSound(a.gameObject));
    }

    [Fact]
    public void ASideDoorOpensAwayFromWhoComesAndClosesWhenAllHaveLeft()
    {
        // A 4-wide trigger at x = 5 spanning 3 to 7. Door holds the closed, left-open and
        // right-open children, and only the closed one is shown.
        GameObject door = Trigger("Side Door", 5, 4);
        SideDoor sideDoor = door.AddComponent<SideDoor>();
        sideDoor.audioClip = Clips("Locked", "Unlock", "Open", "Close");
        sideDoor.Door = new[] { Build.Child("Closed", door, Vector2.zero), Build.Child("Left Open", door, Vector2.zero), Build.Child("Right Open", door, Vector2.zero) };
        sideDoor.Door[1].SetActive(false);
        sideDoor.Door[2].SetActive(false);
        sideDoor.isLock = true;
        sideDoor.lockDirection = 1;

        // Locked from the left: only the lock side (right) opens it.
        Walk(4);
        // From x = 4, left of centre, q plays Locked. Leaving to x = 20 makes the move to 6 a
        // fresh entry from the right.
        Key("q");
        Assert.Equal("Locked", LastSound(door));
        Walk(20);
        Walk(6);
        Key("q");
        Assert.False(sideDoor.isLock);
        // A second q from the right opens Door[1]. Walking away closes it again and plays Close.
        Key("q");
        Assert.True(sideDoor.Door[1].activeSelf);
        Assert.False(sideDoor.Door[0].activeSelf);

        Walk(20);
        Assert.True(sideDoor.Door[0].activeSelf);
        Assert.Equal("Close", LastSound(door));

        // An enemy coming from the left opens it to the right.
        GameObject enemy = Build.Box("Enemy 9", new Vector2(4, 1.5f), new Vector2(1, 2), 9, "Enemy");
        Build.Body(enemy);
        Host.Run(0.1f);
        Assert.True(sideDoor.Door[2].activeSelf);
    }

    [Fact]
    public void TheKeyedSideDoorAndThePowerButtonGroovesPanelAndComputerUnlockWhatTheyControl()
    {
        GameObject power = Trigger("Power Button", 5);
        Build.Child("Icon", power, Vector2.zero);
        Level2PowerButton button = power.AddComponent<Level2PowerButton>();
        button.audioClip = Clips("Switch", "Power");
        button.led = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            button.led[i] = new GameObject("LED " + i);
            button.led[i].AddComponent<SpriteRenderer>();
            button.led[i].AddComponent<LED>().sprite = new[] { new Sprite("Off", new Rect()), new Sprite("On", new Rect()) };
        }
        button.gate = new[] { FrontDoor("Gate A", 90, true).gameObject, FrontDoor("Gate B", 95, true).gameObject };
        // The first frame shows LED 0 off. After q and one frame, LED 1 is on, gate A is unlocked
        // and the icon child is hidden.
        Host.Step(Frame);
        Assert.Equal("Off", button.led[0].GetComponent<SpriteRenderer>().sprite.name);
        Walk(5);
        Key("q");
        Host.Step(Frame);
        Assert.Equal("On", button.led[1].GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(button.gate[0].GetComponent<FrontDoor>().isLock);
        Assert.False(power.transform.GetChild(0).gameObject.activeSelf);

        // Two grooves: one filled does nothing, both unlock their gates.
        Level3Groove[] grooves = new Level3Groove[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject groove = Trigger("Groove " + i, 20 + 10 * i);
            groove.AddComponent<SpriteRenderer>();
            Build.Child("Icon", groove, Vector2.zero);
            grooves[i] = groove.AddComponent<Level3Groove>();
            grooves[i].item = keyPrefab;
            grooves[i].gate = new[] { FrontDoor("Gate C", 100, true).gameObject, FrontDoor("Gate D", 105, true).gameObject };
        }
        // The grooves point at each other, and keys sit in slots 0 and 1. Filling the first turns
        // it white but leaves its gates locked; filling the second as well unlocks them.
        grooves[0].groove = grooves[1].gameObject;
        grooves[1].groove = grooves[0].gameObject;
        Items[0] = keyPrefab;
        Items[1] = keyPrefab;
        Walk(20);
        Key("q");
        Assert.True(grooves[0].isItem);
        Assert.Equal(Color.white, grooves[0].GetComponent<SpriteRenderer>().color);
        Assert.True(grooves[0].gate[0].GetComponent<FrontDoor>().isLock);
        Walk(30);
        Key("q");
        Host.Step(Frame);
        Assert.False(grooves[1].gate[0].GetComponent<FrontDoor>().isLock);

        // The computer takes its item and swaps its lasers; without it, it refuses.
        GameObject computer = Trigger("Computer", 40);
        Build.Child("Icon", computer, Vector2.zero);
        Level5Computer level5Computer = computer.AddComponent<Level5Computer>();
        level5Computer.audioClip = Clips("Accept", "Refuse");
        level5Computer.item = keyPrefab;
        level5Computer.laserA = new GameObject("Laser A");
        level5Computer.laserB = new GameObject("Laser B");
        level5Computer.laserB.SetActive(false);
        Walk(40);
        Key("q");
        // Without the key the computer plays Refuse. With the key in slot 3 it turns on, hides
        // laser A and shows laser B.
        Assert.Equal("Refuse", LastSound(computer));
        Items[3] = keyPrefab;
        Key("q");
        Assert.True(level5Computer.isOn);
        Assert.False(level5Computer.laserA.activeSelf);
        Assert.True(level5Computer.laserB.activeSelf);
    }

    [Fact]
    public void ThePanelTakesItsItemThenSendsTheLiftBetweenItsEnds()
    {
        GameObject liftObject = Build.Box("Lift", new Vector2(20, 0.75f), new Vector2(4, 0.5f));
        Build.Body(liftObject).bodyType = RigidbodyType2D.Kinematic;
        liftObject.AddComponent<AudioSource>().clip = new AudioClip("Lift", 1);
        Level4Lift lift = liftObject.AddComponent<Level4Lift>();
        // The two ends are 20 units apart on y, and the lift starts at the lower one.
        lift.targetPosition = new[] { new Vector3(20, 0.75f), new Vector3(20, 20.75f) };
        lift.target = lift.targetPosition[0];

        GameObject panelObject = Trigger("Panel", 5);
        panelObject.AddComponent<SpriteRenderer>().sprite = new Sprite("Panel Empty", new Rect());
        Build.Child("Icon", panelObject, Vector2.zero);
        panelObject.AddComponent<AudioSource>();
        Level4Panel panel = panelObject.AddComponent<Level4Panel>();
        panel.audioClip = Clips("Insert", "Start");
        panel.item = keyPrefab;
        panel.lift = liftObject;
        // Index 0 is left null; only the full sprite at index 1 is checked.
        panel.sprite = new Sprite[] { null, new Sprite("Panel Full", new Rect()) };
        Walk(5);

        // Without the item q does nothing to the lift.
        Key("q");
        Assert.False(lift.isOn);
        Items[0] = keyPrefab;
        Key("q");
        Assert.True(panel.isItem);
        Assert.Equal("Panel Full", panelObject.GetComponent<SpriteRenderer>().sprite.name);
        // With the item in, the next q starts the lift and sets startPosition to 1. It is above y
        // = 2 after a second and stopped at 20.75 within 11 s.
        Key("q");
        Assert.True(lift.isOn);
        Assert.Equal(1, lift.startPosition);
        Host.Run(1);
        Assert.True(liftObject.transform.position.y > 2);
        Host.Run(10);
        Assert.False(lift.isOn);
        Assert.Equal(20.75f, liftObject.transform.position.y, 2);

        // Another q sends it back to 0.75, with startPosition 0.
        Key("q");
        Host.Run(11);
        Assert.Equal(0.75f, liftObject.transform.position.y, 2);
        Assert.Equal(0, lift.startPosition);
    }

    // Job 19: hazards

    [Fact]
    public void TrapsWaterExplosionsAndEnemyDamageHurtAndRecordTheirCutscene()
    {
        // An enemy body with 100 hp stands at x = 20, where the trap goes. The trap takes it to 90
        // before the player walks in and also drops to 90.
        GameObject enemy = Build.Box("Enemy 9", new Vector2(20, 1.5f), new Vector2(1, 2), 9, "Enemy");
        Build.Body(enemy);
        enemy.AddComponent<HPController>().hpMax = 100;

        GameObject trap = Trigger("Trap", 20);
        Trap spikes = trap.AddComponent<Trap>();
        spikes.damage = 10;
        spikes.cg = 3;
        Host.Run(0.1f);
        Assert.Equal(90f, enemy.GetComponent<HPController>().hp);
        Walk(20);
        Assert.Equal(90f, Health.hp);
        Assert.Equal(3, player.GetComponent<CG>().cg);

        GameObject water = Trigger("Water", 40);
        Water pool = water.AddComponent<Water>();
        pool.damage = 100;
        pool.cg = 4;
        pool.water = new AudioClip("Splash");
        Host.Run(1.1f);
        Walk(40);
        // The expected −10 is 90 − 100.
        Assert.Equal(-10f, Health.hp);
        Assert.Equal(4, player.GetComponent<CG>().cg);
        Assert.Equal("Splash", LastSound(water));

        GameObject box = Build.Box("Water Box", new Vector2(60, 0.75f), new Vector2(4, 0.5f));
        box.AddComponent<AudioSource>().clip = new AudioClip("Wade", 1);
        box.AddComponent<WaterBox>();
        // The player falls from y = 4 onto the box, whose sound must be playing a second later.
        player.transform.position = new Vector2(60, 4);
        Host.Run(1);
        Assert.True(box.GetComponent<AudioSource>().isPlaying);

        // Each blast prefab gets a trigger collider and is spawned at the player. Each must take 5
        // and set the player's cg value to its own, 6, 7 and 8 in turn, giving 100 − 3 × 5 = 85.
        Health.hp = 100;
        int cg = 6;
        foreach (System.Type type in new[] { typeof(Explosion), typeof(EnemyDamage), typeof(Boss5Explosion) })
        {
            GameObject blast = Host.Prefab(type.Name);
            blast.layer = 2;
            blast.AddComponent<BoxCollider2D>().isTrigger = true;
            // The pattern match sets the fields on whichever of the three types was just added.
            switch (blast.AddComponent(type))
            {
                case Explosion e: e.damage = 5; e.cg = cg; break;
                case EnemyDamage e: e.damage = 5; e.cg = cg; break;
                case Boss5Explosion e: e.damage = 5; e.cg = cg; break;
            }
            Object.Instantiate(blast, player.transform.position, Quaternion.identity);
            Host.Run(0.1f);
            Assert.Equal(cg++, player.GetComponent<CG>().cg);
        }
        Assert.Equal(85f, Health.hp);
    }

    [Fact]
    public void ALaserReachesTheFirstWallAndHurtsAtMostOnceASecond()
    {
        // The wall spans x 19 to 21. From the laser at x = −5, the collider must stretch 19 − (−5)
        // = 24.
        Build.Box("Wall", new Vector2(20, 5), new Vector2(2, 10));
        GameObject laserObject = Build.Box("Laser", new Vector2(-5, 1.5f), new Vector2(1, 1), 2, "Untagged", true);
        laserObject.AddComponent<SpriteRenderer>().size = new Vector2(1, 0.2f);
        Laser laser = laserObject.AddComponent<Laser>();
        laser.damage = 10;
        laser.cg = 9;
        Host.Step(Frame);
        Assert.Equal(24f, laserObject.GetComponent<BoxCollider2D>().size.x, 2);

        // Over about 1.5 s in the beam the player takes two hits of 10, 100 → 80, not one per
        // frame.
        Host.Run(1.5f);
        Assert.Equal(80f, Health.hp);
        Assert.Equal(9, player.GetComponent<CG>().cg);

        // Blinking: off for its second duration, then on again.
        laser.isBlink = true;
        // With durations 0.1 and 3, the collider is off by 0.3 s and hp is unchanged 2.5 s later.
        laser.blinkDuration = new[] { 0.1f, 3f };
        Host.Run(0.3f);
        float hp = Health.hp;
        Assert.False(laserObject.GetComponent<BoxCollider2D>().enabled);
        Host.Run(2.5f);
        Assert.Equal(hp, Health.hp);

        // A sleeping laser waits, then moves to its target and back.
        GameObject movingObject = Build.Box("Moving Laser", new Vector2(-5, 8), new Vector2(1, 1), 2, "Untagged", true);
        movingObject.AddComponent<SpriteRenderer>().size = new Vector2(1, 0.2f);
        Laser moving = movingObject.AddComponent<Laser>();
        moving.isSleep = true;
        moving.sleepDuration = 1;
        moving.isMove = true;
        moving.spawnPosition = new Vector3(-5, 8);
        moving.targetPosition = new Vector3(0, 8);
        moving.moveSpeed = 5;
        moving.moveDuration = new[] { 0.5f, 0.5f };
        // It sleeps for 1 s, then moves at 5 units per second from −5 to 0 and back. It is still
        // at −5 at 0.9 s, at 0 by 2.1 s and back past −2 by 3.6 s.
        Host.Run(0.9f);
        Assert.Equal(-5f, movingObject.transform.position.x);
        Host.Run(1.2f);
        Assert.Equal(0f, movingObject.transform.position.x);
        Host.Run(1.5f);
        Assert.True(movingObject.transform.position.x < -2);
    }

    [Fact]
    public void AnOilDrumHitByDamageExplodesAndEnemyAmmoHurtsThePlayer()
    {
        GameObject explosion = Host.Prefab("Explosion");
        explosion.layer = 2;
        explosion.AddComponent<BoxCollider2D>().isTrigger = true;
        explosion.GetComponent<BoxCollider2D>().size = new Vector2(6, 6);
        explosion.AddComponent<Explosion>().damage = 20;

        GameObject drum = Build.Box("Oil Drum", new Vector2(10, 1.5f), new Vector2(1, 2), 2, "Untagged", true);
        drum.AddComponent<OilDrum>().explosion = explosion;
        // A Damage-tagged body overlaps the drum. Within 0.1 s the drum must be inactive and an
        // Explosion clone present.
        GameObject shot = Build.Box("Shot", new Vector2(10, 1.5f), new Vector2(0.2f, 0.2f), 11, "Damage");
        Build.Body(shot, 0);
        Host.Run(0.1f);
        Assert.False(drum.activeSelf);
        Assert.NotNull(Named("Explosion(Clone)"));

        GameObject ammo = Build.Box("Enemy Ammo", new Vector2(3, 1.5f), new Vector2(0.3f, 0.1f), 11);
        // Moving left at 30 from x = 3, the shot reaches the player within 0.2 s: 100 − 15 = 85.
        Build.Body(ammo, 0).velocity = new Vector2(-30, 0);
        EnemyAmmo enemyAmmo = ammo.AddComponent<EnemyAmmo>();
        enemyAmmo.damage = 15;
        enemyAmmo.cg = 2;
        enemyAmmo.spark = Host.Prefab("Spark");
        Host.Run(0.2f);
        Assert.Equal(85f, Health.hp);
        Assert.Equal(2, player.GetComponent<CG>().cg);
        // Unity's overloaded == makes a destroyed object compare equal to null.
        Assert.True(ammo == null);
    }

    [Fact]
    public void ABrokenBlockFallsThreeSecondsAfterItIsSteppedOnAndADestroyAreaRemovesObjects()
    {
        GameObject block = Build.Box("Broken Block", new Vector2(0, 3), new Vector2(4, 1));
        Build.Body(block).bodyType = RigidbodyType2D.Kinematic;
        block.AddComponent<AudioSource>();
        block.AddComponent<BrokenBlock>().audioClip = new AudioClip("Crack");
        // The block's top is at 3.5, so the player rests at 4.5. The crack plays at once, the
        // player is still up at 2.9 s and on the floor at 3.9 s, and the block is gone by 6.4 s.
        player.transform.position = new Vector2(0, 4.5f);
        Host.Run(0.2f);
        Assert.Equal("Crack", LastSound(block));
        Host.Run(2.7f);
        Assert.Equal(4.5f, player.transform.position.y, 1);
        Host.Run(1);
        Assert.Equal(1.5f, player.transform.position.y, 1);
        Assert.True(block.activeSelf);
        Host.Run(2.5f);
        Assert.False(block.activeSelf);

        // The area spans x 25 to 35. The crate tagged Object is destroyed, while the untagged
        // barrel, also inside, is not.
        GameObject area = Build.Box("Destroy Area", new Vector2(30, 0), new Vector2(10, 4), 2, "Untagged", true);
        area.AddComponent<DestroyArea>().gameObjects = new GameObject[1];
        GameObject crate = Build.Box("Crate", new Vector2(30, 1), new Vector2(1, 1), 0, "Object");
        Build.Body(crate);
        GameObject barrel = Build.Box("Barrel", new Vector2(33, 1), new Vector2(1, 1));
        Build.Body(barrel);
        Host.Run(0.1f);
        Assert.True(crate == null);
        Assert.False(barrel == null);
    }

    // Job 20: moving things

    [Fact]
    public void APlatformTravelsPausesReturnsAndCarriesItsRider()
    {
        GameObject platformObject = new GameObject("Moving Platform");
        platformObject.transform.position = new Vector2(10, 3);
        platformObject.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-2, 0), new Vector2(2, 0) };
        Build.Body(platformObject).bodyType = RigidbodyType2D.Kinematic;
        MovingPlatform platform = platformObject.AddComponent<MovingPlatform>();
        platform.speed = 2;
        platform.duration = 1;
        platform.target = new Vector3(10, 0);
        // A collider height that lands off the float grid, as a sprite's would.
        player.GetComponent<BoxCollider2D>().size = new Vector2(1, 1.8f);
        // The edge lies at y = 3, so a 1.8 collider rests at 3.9. After 3 s, both platform and
        // rider must be between 14 and 17.
        player.transform.position = new Vector2(10, 4);
        Host.Run(3);
        Assert.InRange(platformObject.transform.position.x, 14, 17);
        Assert.InRange(player.transform.position.x, 14, 17);
        Assert.Equal(3.9f, player.transform.position.y, 1);

        Host.Run(5);
        // The far end, 20, is the start plus the target's x. The platform later comes back to 10
        // with its rider.
        Assert.Equal(20f, platformObject.transform.position.x, 0);
        Host.Run(8.5f);
        Assert.Equal(10f, platformObject.transform.position.x, 0);
        Assert.Equal(10f, player.transform.position.x, 0);
    }

    [Fact]
    public void ConveyorBeltsPushAtTheirSpeedAndAGeneratorSpawnsEveryDuration()
    {
        GameObject belt = Build.Box("Conveyor Belt", new Vector2(0, 0.75f), new Vector2(20, 0.5f));
        belt.AddComponent<Animator>();
        belt.AddComponent<ConveyorBelt>().speed = -3;
        player.transform.position = new Vector2(0, 2);
        Host.Run(1);
        // A negative speed pushes left: External velocity is −3 and the player moves about 3 units
        // in a second. The animator runs at the positive 3.
        Assert.Equal(-3f, player.GetComponent<External>().velocity.x);
        Assert.InRange(player.transform.position.x, -3.5f, -2);
        Assert.Equal(3f, belt.GetComponent<Animator>().speed);

        GameObject rock = Host.Prefab("Rock");
        Generator generator = new GameObject("Generator").AddComponent<Generator>();
        generator.gameObjects = rock;
        generator.duration = 2;
        Host.Run(4.1f);
        // With duration 2, three clones in 4.1 s fits spawns at 0, 2 and 4 s.
        Assert.Equal(3, Host.Objects().FindAll(g => g.name == "Rock(Clone)").Count);

        // A tilted belt running left still shows its slope.
        GameObject tilted = Build.Box("Tilted Belt", new Vector2(60, 0.75f), new Vector2(10, 0.5f));
        tilted.transform.rotation = Quaternion.Euler(0, 0, 20);
        tilted.AddComponent<Animator>();
        tilted.AddComponent<ConveyorBelt>().speed = -3;
        Host.Step(Frame);
        // The belt's right vector must still rise at tan 20°, so running left neither flips nor
        // flattens it.
        Vector3 along = tilted.transform.rotation * Vector3.right;
        Assert.Equal(Mathf.Tan(20 * Mathf.Deg2Rad), along.y / along.x, 3);
    }

    [Fact]
    public void AMovingObjectCarriesItsRiderABoatFreesItselfAndALadderSoundsWhileClimbed()
    {
        GameObject cart = Build.Box("Cart", new Vector2(0, 0.75f), new Vector2(4, 0.5f));
        Build.Body(cart).bodyType = RigidbodyType2D.Kinematic;
        cart.GetComponent<Rigidbody2D>().velocity = new Vector2(2, 0);
        cart.AddComponent<MovingObject>();
        player.transform.position = new Vector2(0, 2);
        Host.Run(1);
        // After a second on the cart moving at 2, the player's External velocity x is 2.
        Assert.Equal(2f, player.GetComponent<External>().velocity.x);

        // A boat on a current drifts once the player is on it, and carries the player's weight.
        GameObject current = Build.Box("Current", new Vector2(40, 0.75f), new Vector2(20, 0.5f));
        current.AddComponent<Animator>();
        current.AddComponent<ConveyorBelt>().speed = 1;
        GameObject boatObject = Build.Box("Boat", new Vector2(40, 1.25f), new Vector2(4, 0.5f), 0, "Conveyor Belt Object");
        Build.Body(boatObject).constraints = RigidbodyConstraints2D.FreezeAll;
        boatObject.AddComponent<Boat>();
        Host.Run(0.5f);
        // The boat stays frozen at x = 40 until the player lands. Then only rotation stays frozen,
        // the current at speed 1 moves it about a unit in a second, and the player rides at 2.5.
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, boatObject.GetComponent<Rigidbody2D>().constraints);
        Assert.Equal(40f, boatObject.transform.position.x);
        player.transform.position = new Vector2(40, 2.5f);
        Host.Run(1);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, boatObject.GetComponent<Rigidbody2D>().constraints);
        Assert.InRange(boatObject.transform.position.x, 40.5f, 41.5f);
        Assert.Equal(2.5f, player.transform.position.y, 2);

        GameObject ladder = Build.Box("Ladder", new Vector2(60, 5), new Vector2(1, 10), 2, "Ladder", true);
        ladder.AddComponent<AudioSource>().clip = new AudioClip("Climb", 0.5f);
        ladder.AddComponent<Ladder>();
        Walk(60);
        // Entering the ladder leaves its sound silent, and holding w starts it.
        Assert.False(ladder.GetComponent<AudioSource>().isPlaying);
        Input.Press("w");
        Host.Run(0.5f);
        Input.Release("w");
        Assert.True(ladder.GetComponent<AudioSource>().isPlaying);
    }
}
