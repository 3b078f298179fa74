/*
 * Checks how power-ups come into play and what each one does to the hero and to goblins. A flying
 * pig carries a crate that drops when shot and opens into a power-up, and collected power-ups show
 * icons and run out on a timer. The monster effects are called directly on goblins to check damage
 * ticks, freezing and crushing, slowing and spreading shocks. Each test starts a fight and places
 * goblins at chosen x positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 12 and the effects that power-ups give throws: fire, ice, mud and lightning.</summary>
public class PowerUpTests : GameTest
{
    static Herrmann Hero => Herrmann.herrmann;

    [Fact]
    public void ShootingAFlyingPigDropsItsCrateThatOpensIntoAPowerUpUntilItExpires()
    {
        Fight();
        FlyingPig pig = Spawn("FlyingPig", -9, 3).GetComponent<FlyingPig>();
        // The type is set before the first fixed step, when the pig gets its crate at its carry
        // point.
        pig.type = PowerUp.powerUpType.FIRE;
        Engine.Frame(Time.fixedDeltaTime);
        Crate crate = pig.GetComponentsInChildren<Crate>().Single();
        Wait(1);
        Assert.Equal(pig.carryPoint.position, crate.transform.position);
        // The hero throws at the pig's current position every frame, for at most 300 frames, until
        // the crate leaves the pig. The crate and then the FIRE power-up land at y = -3.9.
        for (int i = 0; i < 300 && crate.transform.parent != null; i++)
        {
            Host.Aim(pig.transform.position.x, pig.transform.position.y);
            Input.SetButton("Fire1", true);
            Engine.Frame();
        }
        Input.SetButton("Fire1", false);
        WaitFor(() => Hero.firePowerUp, 5, "the power-up");
        Assert.Equal(-3.9f, crate.transform.position.y, 2);
        Assert.Equal(-3.9f, Active("PowerUpFIRE(Clone)").transform.position.y, 2);
        // One icon appears and the fire modifier is offered to throws; within 11 seconds the
        // power-up runs out and its icon is removed.
        Assert.Equal(1, InGameUI.ui.activePowerUps.transform.childCount);
        Assert.NotNull(CurrentPowerUps.currentPowerUps.GetRandomAttackModifier());
        WaitFor(() => !Hero.firePowerUp, 11, "the power-up to expire");
        Wait(0.1f);
        Assert.Equal(0, InGameUI.ui.activePowerUps.transform.childCount);
    }

    [Fact]
    public void EachPowerUpGivesItsEffect()
    {
        Fight();
        int pigs = LevelController.level.currentPigAmount;
        // PIG adds a pig that walks onto the stack, and AXEPLODE fills the rage bar, read with the
        // decrease off.
        Spawn("PowerUpPIG", 4, -4.15f);
        Wait(0.1f);
        Assert.Equal(pigs + 1, LevelController.level.currentPigAmount);
        WaitFor(() => Stack.stack.size == pigs + 1, 5, "the extra pig on the stack");

        LevelController.level.rageBarDecreaseAmount = 0;
        Spawn("PowerUpAXEPLODE", 4, -4);
        Wait(0.1f);
        Assert.Equal(LevelController.level.rageBarMax, LevelController.level.rageBar);

        Spawn("PowerUpATTACKSPEED", 4, -4);
        Spawn("PowerUpDOUBLEDAMAGE", 4, -4);
        Wait(0.1f);
        Host.Aim(-8, -3);
        Input.SetButton("Fire1", true);
        Wait(0.05f);
        Input.SetButton("Fire1", false);
        // ATTACKSPEED cuts the throw delay to at most 0.25 / 3 ≈ 0.083 seconds, and DOUBLEDAMAGE
        // gives thrown weapons damage 2.
        Assert.InRange(Hero.currentShootingDelay, 0, 0.25f / 3);
        Assert.Equal(2, All<Weapon>().Single().damage);

        Spawn("PowerUpICE", 4, -4);
        Wait(0.1f);
        // A second ICE adds more than 9 seconds to the last entry's remaining time. After MUD the
        // picked modifier is MUD, and three icons are shown.
        float left = CurrentPowerUps.currentPowerUps.activePowerUpsTimeLeft.Last();
        Spawn("PowerUpICE", 4, -4);
        Wait(0.1f);
        Assert.True(CurrentPowerUps.currentPowerUps.activePowerUpsTimeLeft.Last() > left + 9);
        Spawn("PowerUpMUD", 4, -4);
        Wait(0.1f);
        Assert.Equal(PowerUp.powerUpType.MUD, CurrentPowerUps.currentPowerUps.GetRandomAttackModifier().GetComponent<PowerUp>().type);
        Assert.Equal(3, InGameUI.ui.activePowerUps.transform.childCount);
    }

    [Fact]
    public void FireBurnsInTicks()
    {
        Fight();
        Monster goblin = Goblin(-9);
        // With 5 HP, fire takes one point at once and two more within 4.5 seconds, leaving 2, and
        // then goes out.
        goblin.currentHP = 5;
        goblin.OnFire(4);
        Assert.Equal(4, goblin.currentHP);
        Wait(4.5f);
        Assert.Equal(2, goblin.currentHP);
        Assert.False(goblin.onFire);
    }

    [Fact]
    public void IceFreezesAndACrushingWeaponCrushesTheFrozen()
    {
        Fight();
        Monster goblin = Goblin(-6);
        // A frozen goblin keeps its x. A crushing weapon, looked up among inactive objects too,
        // destroys it, adds its points and leaves six shard sprites with rigidbodies.
        goblin.Freeze(3);
        float x = goblin.transform.position.x;
        Wait(1);
        Assert.Equal(x, goblin.transform.position.x);
        int points = LevelController.level.currentPoints;
        Hero.currentWeapon = Object.FindObjectsOfType<Weapon>(true).First(w => w.crushing).gameObject;
        ThrowAt(goblin, 1.5f);
        Wait(0.1f);
        Assert.False(goblin);
        Assert.Equal(points + goblin.points, LevelController.level.currentPoints);
        Assert.Equal(6, All<SpriteRenderer>().Count(r => r.name == "New Game Object" && r.GetComponent<Rigidbody2D>()));

        goblin = Goblin(-9);
        // Freeze(1) wears off within 1.1 seconds.
        goblin.Freeze(1);
        Wait(1.1f);
        Assert.False(goblin.frozen);

        goblin = Goblin(-6);
        // Crushing a frozen, burning goblin on 1 HP lowers monstersActive by exactly one and pays
        // its points once.
        goblin.currentHP = 1;
        goblin.Freeze(3);
        int active = LevelController.level.monstersActive;
        points = LevelController.level.currentPoints;
        goblin.OnFire(4);
        goblin.Crushed();
        Assert.Equal(active - 1, LevelController.level.monstersActive);
        Assert.Equal(points + goblin.points, LevelController.level.currentPoints);
    }

    [Fact]
    public void MudSlows()
    {
        Fight();
        Monster goblin = Goblin(-9);
        float speed = goblin.movementSpeed;
        // MudSplash halves the movement speed and shows the mud overlay.
        goblin.MudSplash();
        Assert.Equal(speed / 2, goblin.movementSpeed);
        Assert.True(goblin.mudOverlay.activeSelf);
    }

    [Fact]
    public void LightningShocksSpreadsAndFinishesOnItsEnd()
    {
        Fight();
        Monster first = Goblin(-5);
        // A shock on the goblin at -5 spreads to one at -7 within two seconds, and both die when
        // their shocks end.
        first.Shocked(1.5f);
        Monster second = Goblin(-7);
        WaitFor(() => second.shocked, 2, "the shock to spread");
        WaitFor(() => first.dead && second.dead, 2, "the end of the shocks");

        Monster armored = Goblin(-7);
        // An armored goblin that is shocked and then hit for its whole HP still dies within a
        // second.
        armored.TakeArmor();
        armored.Shocked(0.5f);
        armored.Hit(armored.currentHP, 0, false, true);
        WaitFor(() => armored.dead, 1, "the armored goblin's end");
    }
}
