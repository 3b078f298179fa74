/*
 * Checks bought items, short-lived effects, the endless level and projectiles thrown at a target
 * by running fights through the shared GameTest helpers. Checks are made on object counts,
 * positions and level counters after timed waits. Count finds live objects by the name a spawned
 * copy carries, such as "Hit(Clone)", so effect lifetimes are measured by counting before and
 * after a Wait. The last test first builds Ball, Bomb and Axecalibur prefabs under a Projectiles
 * group, so that Spawn can then create them by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 14, 17 and 21: items and effects, the endless level and the projectiles thrown at a target.</summary>
public class ItemTests : GameTest
{
    /// <summary>
    /// Names are matched exactly, so "Hit" and "Hit(Clone)" count apart.
    /// </summary>
    static int Count(string name) => All<Transform>().Count(t => t.name == name);

    [Fact]
    public void BoughtBarrelsLandOnTheFloorAndGoOffThereWhenAnAxeHitsThem()
    {
        Fight();
        Spawn("Explosive barrels from the sky", 0, 0);
        // Barrels bought from the sky raise ground smoke on landing, and the smoke must be gone
        // two seconds later.
        WaitFor(() => Count("GroundSmoke(Clone)") > 0, 3, "the smoke of the landing");
        Wait(2);
        Assert.Equal(0, Count("GroundSmoke(Clone)"));
        ExplosivBarrel barrel = All<ExplosivBarrel>().First();
        // The first barrel must rest at y -3.8, to two decimal places.
        Assert.Equal(-3.8f, barrel.transform.position.y, 2);

        int pigs = LevelController.level.currentPigAmount;
        // A crate forced to hold the PIG power-up is placed 0.7 to the right of the barrel, and it
        // must add exactly one pig within half a second.
        Crate crate = Spawn("Crate", barrel.transform.position.x + 0.7f, -3.905f).GetComponent<Crate>();
        crate.predefinedPowerUp = PowerUp.powerUpType.PIG;
        Wait(0.5f);
        Assert.Equal(pigs + 1, LevelController.level.currentPigAmount);

        // Math.Sign puts the goblin half a unit beyond the barrel, on the side away from x 0.
        Monster goblin = Goblin(barrel.transform.position.x + System.Math.Sign(barrel.transform.position.x) * 0.5f);
        // Fire1 stays held, so only its first frame counts as a press while GetButton stays true.
        // The loop ends when the barrel is destroyed, or after 120 frames.
        for (int i = 0; i < 120 && barrel; i++)
        {
            Host.Aim(barrel.transform.position.x, barrel.transform.position.y);
            Input.SetButton("Fire1", true);
            Engine.Frame();
        }
        Assert.False(barrel);
        // The one explosion must be LARGE, and it must kill the nearby goblin.
        Assert.Equal(Explosion.Size.LARGE, All<Explosion>().Single().size);
        Assert.True(goblin.dead);
    }

    [Fact]
    public void ASumoPigLandsTransformsAndPushesGoblinsBack()
    {
        Fight();
        SumoPig sumo = Spawn("SumoPig", 0, 6).GetComponent<SumoPig>();
        Engine.Frame();
        // One frame after spawning, the sumo pig has moved to four times its pos field on x.
        Assert.Equal(4 * sumo.pos, sumo.transform.position.x);
        // The landing shows as its collider turning into a trigger.
        WaitFor(() => sumo.GetComponent<Collider2D>().isTrigger, 3, "the landing");
        Wait(0.5f);
        Monster goblin = Goblin(8 * sumo.pos);
        // The goblin starts at 8 times pos, on the sumo's side, and the loop records the smallest
        // distance from x 0 it reaches over 240 frames.
        float closest = 8;
        for (int i = 0; i < 240; i++)
        {
            Engine.Frame();
            closest = System.Math.Min(closest, Mathf.Abs(goblin.transform.position.x));
        }
        // The goblin must get within 3 to 5 of the centre and then end at least 2 further out than
        // that, which shows it was pushed back.
        Assert.InRange(closest, 3, 5);
        Assert.True(Mathf.Abs(goblin.transform.position.x) > closest + 2);
    }

    [Fact]
    public void HitsArmorPiecesAndTrailsRemoveThemselvesInTheirTime()
    {
        Fight();
        Spawn("PowerUpFIRE", 4, -4);
        Wait(0.1f);
        Spawn("Hit", 2, 0);
        ArmorPiece piece = Spawn("FlyingArmorPiece", 2, 0).GetComponent<ArmorPiece>();
        piece.sprite = Build.BlankSprite;
        Weapon axe = Spawn("Axe", 0, 2).GetComponent<Weapon>();
        axe.powerUpEffect = CurrentPowerUps.currentPowerUps.GetRandomAttackModifier();
        // With a random attack modifier taken after the FIRE power-up and an angle of 90, the axe
        // leaves a trail under a FadeAlpha object.
        axe.angle = 90;
        Wait(0.1f);
        SpriteRenderer trail = All<FadeAlpha>().Last().transform.GetChild(0).GetComponent<SpriteRenderer>();
        float alpha = trail.color.a;
        Wait(0.05f);
        // The trail's alpha must drop within 0.05 s, and the trail must be gone 0.15 s later.
        Assert.True(trail.color.a < alpha);
        Wait(0.15f);
        Assert.False(trail);

        // Timed from the spawns: at 0.3 s the armor piece is still above y 0 and one hit effect
        // exists, and at 0.5 s the hit effect is gone.
        Assert.True(piece.transform.position.y > 0);
        Assert.Equal(1, Count("Hit(Clone)"));
        Wait(0.2f);
        Assert.Equal(0, Count("Hit(Clone)"));
        // The armor piece is still present at 2.0 s and gone by 2.1 s.
        Wait(1.5f);
        Assert.True(piece);
        Wait(0.1f);
        Assert.False(piece);
    }

    [Fact]
    public void TheCameraShakesBackHitMonstersFlashBackAndCloudsScrollOn()
    {
        Fight();
        Camera cam = Camera.main;
        CamShaker.camShaker.Shake(0.5f, 0.2f);
        Wait(0.1f);
        // The shake moves the camera off x 0, and 0.3 s after it starts the camera is back at
        // exactly (0, 1.01, -10).
        Assert.NotEqual(0, cam.transform.position.x);
        Wait(0.2f);
        Assert.Equal(new Vector3(0, 1.01f, -10), cam.transform.position);

        Monster goblin = Goblin(-9);
        goblin.currentHP = 3;
        goblin.Hit(1, 0);
        Wait(0.05f);
        // The hit flash changes the sprite color, which must be white again 0.55 s after the hit.
        Assert.NotEqual(Color.white, goblin.spriteRenderer.color);
        Wait(0.5f);
        Assert.Equal(Color.white, goblin.spriteRenderer.color);

        GameObject clouds = GameObject.Find("Clouds");
        // Within a second a cloned strip of clouds appears, by which time the first strip has
        // scrolled left of x 0.
        WaitFor(() => GameObject.Find("Clouds(Clone)"), 1, "the next strip of clouds");
        Assert.True(clouds.transform.position.x < 0);
    }

    [Fact]
    public void TheEndlessLevelSpawnsRandomWavesAndNeverCompletes()
    {
        StartLevel(4, 4);
        Assert.Equal(4, SceneManager.activeScene);
        Assert.True(LevelController.level.endless);
        // Every action of every endless wave spawns exactly one RANDOM_MONSTER.
        Assert.All(LevelController.level.currentLevel.waves, w => Assert.All(w.actionList, a =>
            Assert.Equal(SpawnObject.Objects.RANDOM_MONSTER, Assert.Single(a.toSpawn).obj)));
        Assert.Equal(3, LevelController.level.currentLevel.waves[2].actionList.Count);
        // Only the first two waves are kept, so the run reaches the end of the list quickly.
        LevelController.level.currentLevel.waves.RemoveRange(2, LevelController.level.currentLevel.waves.Count - 2);
        // && binds tighter than ||, so play stops at the booster after the second wave or on level
        // completion, and the next line requires the former.
        Play(() => LevelController.level.wave == 2 && LevelController.level.status == LevelController.Status.BOOSTER || LevelController.level.levelCompleted, 150);
        Assert.False(LevelController.level.levelCompleted);
        WaitFor(() => InGameUI.ui.boosterSelection.activeSelf, 3, "the booster selection");
        // Picking a booster must lead to a third wave spawning even though the list holds only
        // two, which is the sense in which the level never completes.
        Host.Click("d");
        WaitFor(() => LevelController.level.status == LevelController.Status.SPAWNING, 4, "a third wave");
    }

    /// <summary>A prefab of a projectile thrown at a target, built as the level builds its weapons; nothing in the game throws one.</summary>
    static T AimedProjectile<T>(Transform prefabs, float damage) where T : WeaponController
    {
        GameObject go = Build.Go(typeof(T).Name, prefabs);
        go.tag = "Weapon";
        Build.Body(go, 0);
        Build.Box(go, 0.5f, 0.5f, true);
        // Build.Add takes a callback that sets the fields. The same values go to all three prefabs
        // except damage.
        return Build.Add<T>(go, w =>
        {
            w.sprite = Build.Art(go);
            w.audioPlayer = AudioPlayer.audioPlayer.audioController;
            w.hitEffect = EffectLibrary.effectLibrary.GetEffectByName("Hit");
            w.stuckEffect = EffectLibrary.effectLibrary.GetEffectByName("DirtSplash");
            w.movementSpeed = 10;
            w.damage = damage;
            w.bounceAngular = 1;
            w.fadeTime = 1;
        });
    }

    [Fact]
    public void AimedProjectilesActOnAGoblinAndCountCombosThatAMissResets()
    {
        Fight();
        Transform prefabs = Build.Prefabs("Projectiles");
        AimedProjectile<Ball>(prefabs, 1);
        AimedProjectile<Bomb>(prefabs, 1).explosion = EffectLibrary.effectLibrary.GetEffectByName("Explosion");
        Axecalibur axecalibur = AimedProjectile<Axecalibur>(prefabs, 4);
        // Axecalibur starts with the trigger box built above and has a smaller, disabled second
        // box, which its burst should switch on.
        axecalibur.initialCollider = axecalibur.GetComponent<BoxCollider2D>();
        axecalibur.normalCollider = Build.Box(axecalibur.gameObject, 0.3f, 0.3f, true);
        axecalibur.normalCollider.enabled = false;
        axecalibur.smokeEffect = EffectLibrary.effectLibrary.GetEffectByName("SmokeAir");
        axecalibur.burstPoint = axecalibur.transform;
        Build.Placeholders();

        Monster goblin = Goblin(-6);
        goblin.currentHP = 10;
        Ball ball = Spawn("Ball", -3, -2).GetComponent<Ball>();
        ball.target = goblin.transform.position;
        WaitFor(() => goblin.currentHP == 9, 1, "the ball's hit");
        Wait(0.05f);
        // The ball flew from x -3 to a goblin at -6, so a positive x velocity after the hit means
        // it bounced back. The combo counter must now be 1.
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.Equal(1, LevelController.level.currentCombo);
        Object.Destroy(ball.gameObject);
        // A ball thrown from behind, at x -9, must lose one more hit point for the goblin and
        // bounce the other way.
        ball = Spawn("Ball", -9, -3).GetComponent<Ball>();
        ball.target = goblin.transform.position;
        WaitFor(() => goblin.currentHP == 8, 1, "the ball's hit from behind");
        Wait(0.05f);
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x < 0);
        Object.Destroy(ball.gameObject);

        Axecalibur axe = Spawn("Axecalibur", -3, -2).GetComponent<Axecalibur>();
        axe.target = goblin.transform.position;
        float hp = goblin.currentHP;
        // The burst shows as damage falling from 4 to 2. By then the full 4 has come off the
        // goblin and the second collider is on.
        WaitFor(() => axe.damage == 2, 1, "the axe's burst");
        Assert.Equal(hp - 4, goblin.currentHP);
        Assert.True(axe.normalCollider.enabled);
        Wait(0.1f);
        // 0.1 s after the burst the axe's speed must be at most 3.
        Assert.InRange(axe.GetComponent<Rigidbody2D>().velocity.magnitude, 0, 3);
        int combo = LevelController.level.currentCombo;
        Assert.True(combo > 1);
        // The popup text and highestCombo must both match the current combo.
        Assert.Equal("x" + combo, TextOf("ComboPopup(Clone)"));
        Assert.Equal(combo, LevelController.level.highestCombo);
        // An axe stuck in the floor has both colliders disabled, yet after a hit the combo is not
        // reset.
        WaitFor(() => !axe.initialCollider.enabled && !axe.normalCollider.enabled, 3, "the axe stuck in the floor");
        Assert.NotEqual(0, LevelController.level.currentCombo);
        WaitFor(() => !axe, 1.5f, "the axe faded");

        goblin = Goblin(-6);
        Bomb bomb = Spawn("Bomb", -3, -2).GetComponent<Bomb>();
        bomb.target = goblin.transform.position;
        WaitFor(() => goblin.dead, 1, "the bomb");
        Assert.False(bomb);
        Explosion explosion = All<Explosion>().Single();
        Assert.True(explosion.coins);
        Assert.Equal(Explosion.Size.LARGE, explosion.size);

        // An Axecalibur aimed down into the floor hits nothing, and that miss must reset the combo
        // to 0.
        Spawn("Axecalibur", -3, -3.6f).GetComponent<Axecalibur>().target = new Vector3(-4, -10, 0);
        WaitFor(() => LevelController.level.currentCombo == 0, 2, "the miss");
    }
}
