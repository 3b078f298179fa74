/*
 * Checks each monster's behaviour by starting a fight, spawning the monster and stepping the
 * engine until a condition holds or a time limit runs out. The Monster helper runs a setup hook
 * before the first frame, so tuned fields such as countdowns and chances are in place from the
 * monster's first update. Tests then drive the game with aimed Fire1 throws, key presses and
 * direct Hit calls. Every assertion reads shared singletons such as LevelController.level,
 * Stack.stack and Herrmann.herrmann, so each check depends on the state that earlier steps of the
 * same test left behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 11: every monster, with the rules of armor, shields, stealing and each monster's attack.</summary>
public class CastTests : GameTest
{
    static LevelController Level => LevelController.level;
    /// <summary>
    /// The tests read the "stunned" bool on the hero sprite's Animator as the sign that a stun is
    /// in effect.
    /// </summary>
    static bool Stunned => Herrmann.herrmann.sprite.GetComponent<Animator>().GetBool("stunned");

    /// <summary>
    /// y defaults to -3.6; only the flying monsters pass a higher value. The one Engine.Frame after
    /// setup lets the monster start before the caller's first check.
    /// </summary>
    static T Monster<T>(string prefab, float x, float y = -3.6f, System.Action<T> setup = null) where T : Monster
    {
        T monster = Spawn(prefab, x, y).GetComponent<T>();
        setup?.Invoke(monster);
        Engine.Frame();
        return monster;
    }

    /// <summary>One throw at a point: Fire1 for a frame, then the axe's flight.</summary>
    static void ThrowOnce(float x, float y)
    {
        Host.Aim(x, y);
        Input.SetButton("Fire1", true);
        Engine.Frame();
        // Input.SetButton adds to the pressed set only when the button was not already held, so
        // releasing it here lets the next ThrowOnce register a fresh press.
        Input.SetButton("Fire1", false);
        Wait(1);
    }

    [Fact]
    public void ArmorLosesHelmetThenArmorBeforeHitPoints()
    {
        Fight();
        Monster goblin = Monster<Monster>("Goblin", -7, setup: g => g.TakeArmor());
        // With armor on, each hit of 1 strips one piece instead of hit points, helmet first and
        // body armor second, and currentHP stays at 1 both times.
        goblin.Hit(1, 0.5f);
        Assert.False(goblin.armorHelmet.activeSelf);
        Assert.True(goblin.armorArmor.activeSelf);
        Assert.Equal(1, goblin.currentHP);
        goblin.Hit(1, 0.5f);
        Assert.False(goblin.HasArmor());
        Assert.Equal(1, goblin.currentHP);
        // After a short wait, each stripped piece exists as its own flying ArmorPiece, two in all.
        Wait(0.1f);
        Assert.Equal(2, All<ArmorPiece>().Length);
        // Once the goblin is bare, the third hit of 1 takes its last hit point.
        goblin.Hit(1, 0.5f);
        Assert.True(goblin.dead);
    }

    [Fact]
    public void AShieldDeflectsWeaponsAndBreaksAtItsDurability()
    {
        Fight();
        Monster goblin = Monster<Monster>("Goblin", -6, setup: g => g.TakeShield());
        // Every throw aims at the goblin's current position. The first is deflected and leaves the
        // shield in place, the second breaks it without harming the goblin, and only the third
        // kills.
        ThrowOnce(goblin.transform.position.x, goblin.transform.position.y);
        Assert.True(goblin.armorShield.activeSelf);
        Assert.False(goblin.dead);
        ThrowOnce(goblin.transform.position.x, goblin.transform.position.y);
        Assert.False(goblin.armorShield.activeSelf);
        Assert.False(goblin.dead);
        ThrowOnce(goblin.transform.position.x, goblin.transform.position.y);
        Assert.True(goblin.dead);
    }

    [Fact]
    public void AGoblinAtTheStackTakesAPigAndLosesItByEscaping()
    {
        Fight();
        Monster goblin = Monster<Monster>("Goblin", -3);
        // A fight starts with eight pigs on the stack, as the goblet test shows by removing eight
        // to empty it, so a size of 7 means one pig was taken.
        WaitFor(() => Stack.stack.size == 7, 5, "a pig taken");
        Assert.False(Level.noPigTouched);
        Assert.NotNull(goblin.GetComponentsInChildren<Pig>().SingleOrDefault());
        // A destroyed Unity object tests false, so this waits until the escaping goblin has been
        // removed.
        WaitFor(() => !goblin, 30, "the escape");
        // The escaped pig is not returned, so the level keeps 7 pigs, records a loss and has no
        // active monster left.
        Assert.Equal(7, Level.currentPigAmount);
        Assert.False(Level.noPigLost);
        Assert.Equal(0, Level.monstersActive);
    }

    [Fact]
    public void TheRogueHidesPeeksAndThrowsAKnifeThatStunsTheHero()
    {
        Fight();
        // Setting a short look-around interval and a knife chance of 1 before the first frame
        // makes the peek-and-throw cycle happen within the wait limits below.
        RogueGobo rogue = Monster<RogueGobo>("Rogue", -11, setup: r => { r.lookAroundInterval = 0.5f; r.knifeThrowingChance = 1; });
        // While hiding, the rogue's collider is disabled.
        WaitFor(() => !rogue.GetComponent<Collider2D>().enabled, 3, "the rogue hiding");
        WaitFor(() => All<ThrowingKnife>().Length > 0, 10, "a knife");
        WaitFor(() => Stunned, 3, "the stun");
        // Shortening the countdown makes the same rogue go for the stack soon after the stun.
        rogue.stealPigCountdown = 0.5f;
        WaitFor(() => Stack.stack.size == 7, 20, "the rogue stealing a pig");

        rogue = Monster<RogueGobo>("Rogue", -11, setup: r => r.stealPigCountdown = 0.5f);
        WaitFor(() => rogue.transform.position.x > -4, 15, "the rogue near the centre");
        // The second rogue walks toward a lying pig spawned near the centre and must pick it up,
        // making itself the pig's parent.
        Pig pig = Spawn("Pig", -2, -4.15f).GetComponent<Pig>();
        pig.laydown = true;
        WaitFor(() => pig.transform.parent == rogue.transform, 9, "the rogue taking the lying pig");

        // The test transforms the hero by filling rage and pressing Mouse1. A knife spawned by
        // hand should then bounce off, which shows as its Rigidbody2D gravity scale switching to
        // 1.
        Level.AddRage(true);
        Host.Press(KeyCode.Mouse1);
        ThrowingKnife knife = Spawn("ThrowingKnife", -3, -1).GetComponent<ThrowingKnife>();
        knife.target = Herrmann.herrmann.transform.position;
        WaitFor(() => knife.GetComponent<Rigidbody2D>().gravityScale == 1, 3, "the knife bouncing off the transformed hero");
        Wait(0.2f);
        // Spawned at x -3 and aimed at the hero, the knife must be moving left 0.2 s after the
        // bounce.
        Assert.True(knife.GetComponent<Rigidbody2D>().velocity.x < 0);
    }

    [Fact]
    public void ASmallGoblinDropsItsPigOnAnyHit()
    {
        Fight();
        SmallGobo small = Monster<SmallGobo>("SmallGoblin", -2);
        WaitFor(() => Stack.stack.size == 7, 3, "a pig taken");
        // Raising hit points to 3 makes a hit of 1 not kill, so the test shows that any hit at all
        // drops the pig: it is unparented and no longer carried.
        small.currentHP = 3;
        small.Hit(1, 0);
        Pig pig = Assert.Single(All<Pig>());
        Assert.Null(pig.transform.parent);
        Assert.False(pig.carried);

        // The first small goblin is killed with all its remaining hit points before the second is
        // spawned.
        small.Hit(small.currentHP, 0);
        small = Monster<SmallGobo>("SmallGoblin", -6.5f);
        pig = Spawn("Pig", -6, -4.15f).GetComponent<Pig>();
        // The second pig is spawned free, so the small goblin must pick it up within one second.
        WaitFor(() => pig.carried, 1, "the walking pig taken");
        small.Hit(1, 0);
        Wait(1);
        // A pig dropped by a hit must no longer be walking one second later.
        Assert.False(pig.walking);
    }

    [Fact]
    public void TheCrossbowGoblinsBoltStunsAndAWeaponDeflectsIt()
    {
        Fight();
        // In setup, hitChance is raised to 10 so the test can wait for a bolt that stuns.
        FlyingCrossbowGoblin goblin = Monster<FlyingCrossbowGoblin>("CrossbowGoblin", -11, setup: c => c.hitChance = 10);
        WaitFor(() => All<Bolt>().Length > 0, 10, "a bolt");
        WaitFor(() => Stunned, 3, "the stun");

        Wait(3);
        // A bolt spawned by hand with an axe at the same point must be deflected, which shows as
        // its gravity scale becoming 1.
        Bolt bolt = Spawn("Bolt", -6, 0).GetComponent<Bolt>();
        bolt.target = Herrmann.herrmann.transform.position;
        Spawn("Axe", -6, 0);
        Wait(0.3f);
        Assert.Equal(1, bolt.GetComponent<Rigidbody2D>().gravityScale);

        bolt = Spawn("Bolt", 6, 0).GetComponent<Bolt>();
        bolt.target = Herrmann.herrmann.transform.position;
        Spawn("Axe", 5.7f, 0);
        // Two frames of Time.fixedDeltaTime, 0.04 s in all, give the axe 0.3 to the bolt's left
        // time to meet it. The bolt, launched from x 6, must then be moving right.
        Engine.Frame(Time.fixedDeltaTime);
        Engine.Frame(Time.fixedDeltaTime);
        Assert.True(bolt.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void TheGargoyleDivesAtALoosePig()
    {
        // The loop repeats the check mirrored on the left and right sides, starting a new fight
        // each time.
        foreach (int side in new[] { -1, 1 })
        {
            Fight();
            Pig pig = Spawn("Pig", 5 * side, -4.15f).GetComponent<Pig>();
            pig.laydown = true;
            Gargoyle gargoyle = Monster<Gargoyle>("Gargoyle", 9 * side, 3);
            WaitFor(() => gargoyle.diving, 5, "the dive");
            WaitFor(() => gargoyle.transform.position.y < 0, 2, "the dive halfway down");
            // When it passes y 0 on the way down, the gargoyle must still be over half a unit away
            // from the pig sideways.
            Assert.True(Mathf.Abs(gargoyle.transform.position.x - pig.transform.position.x) > 0.5f);
            WaitFor(() => pig.transform.parent == gargoyle.transform, 5, "the pig taken");
            // The pig it takes lay on the ground, so the stack keeps all eight.
            Assert.Equal(8, Stack.stack.size);
        }
    }

    [Fact]
    public void GobletsKnockAPigOffTheStackAndChargeTheHeroWhenTheStackIsEmpty()
    {
        foreach (string goblet in new[] { "Goblet", "GobletAlternative" })
        {
            Fight();
            Monster<Monster>(goblet, -2.5f);
            // A goblet beside the stack knocks one pig off, leaving 7, and that pig ends up lying
            // down.
            WaitFor(() => Stack.stack.size == 7, 15, "a pig knocked off");
            Assert.Contains(All<Pig>(), p => p.laydown);

            Fight();
            // Eight removals empty the stack, so the goblet at -0.9 has no pig to go for and must
            // charge the hero instead.
            for (int i = 0; i < 8; i++)
            {
                Stack.stack.RemovePig();
            }
            Monster<Monster>(goblet, -0.9f);
            // The stun must be over 1.1 s after it was first seen.
            WaitFor(() => Stunned, 15, "the hero charged");
            Wait(1.1f);
            Assert.False(Stunned);
        }
    }

    [Fact]
    public void TheFlyingGobletDropsItsCrateOverTheHeroAndTheCrateOpensIntoAMonster()
    {
        Fight();
        GobletFlying goblet = Monster<GobletFlying>("FlyingGoblet", -10, 3);
        MonsterCrate crate = goblet.GetComponentsInChildren<MonsterCrate>().Single();
        WaitFor(() => crate.transform.parent == null, 10, "the drop");
        // The crate must be released within 0.6 of x 0 on either side.
        Assert.InRange(crate.transform.position.x, -0.6f, 0.6f);
        // A count of 2 is the goblet plus the monster released from the crate, which must be
        // either a SmallGobo or a GobletAlternative.
        WaitFor(() => Level.monstersActive == 2, 3, "a monster out of the crate");
        WaitFor(() => !crate, 2, "the crate removed");
        Assert.True(All<SmallGobo>().Length + All<GobletAlternative>().Length == 1);

        WaitFor(() => goblet.transform.position.y > 9, 5, "the climb");
        // After two hits of its full maxHP, the dead goblet must keep rising past y 10.5, and only
        // the crate's monster stays counted as active.
        goblet.Hit(goblet.maxHP, 0);
        goblet.Hit(goblet.maxHP, 0);
        WaitFor(() => goblet.transform.position.y > 10.5f, 2, "the dead goblet past y 10");
        Assert.Equal(1, Level.monstersActive);
    }

    [Fact]
    public void TheAirshipShootsDropsCratesAndCrashesAtZeroHitPoints()
    {
        Fight();
        AirShip ship = Monster<AirShip>("AirShip", -12, 4);
        // Once the airship is spawned, the music player's clip must be the ship's own music.
        Assert.Equal(ship.music, MusicController.musicController.audioSrc.clip);
        WaitFor(() => All<Bolt>().Length > 0, 6, "a bolt");
        WaitFor(() => All<Crate>().Length > 0, 10, "a monster crate");
        WaitFor(() => All<Canonball>().Length > 0, 15, "a cannonball");

        ship.Hit(ship.maxHP, 1);
        // After the hit of maxHP, a further hit must return false.
        Assert.False(ship.Hit(1, 1));
        WaitFor(() => ship.dead, 5, "the crash on the floor");
        WaitFor(() => !ship, 3, "the wreck removed");
        // Once the wreck is removed, the level's background music must be playing again.
        Assert.Equal(Level.currentLevel.backgroundMusic, MusicController.musicController.audioSrc.clip);
    }
}
