/*
 * Checks throwing from the hero's side. Holding Fire1 repeats throws at the weapon's delay, mouse
 * aim snaps to a monster under the cursor while the stick aims from the cursor, and a thrown
 * weapon that hits or misses reacts as its flags say. Tests place goblins, aim, hold or release
 * Fire1 and step frames, then check the weapons, the goblins and the aim state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 8: aiming, throwing at the weapon's delay, and what weapons do on a hit or a miss.</summary>
public class ThrowingTests : GameTest
{
    /// <summary>
    /// The Weapon on the hero's current weapon object; the settings test switches its flags between
    /// throws.
    /// </summary>
    static Weapon Axe => Herrmann.herrmann.currentWeapon.GetComponent<Weapon>();

    [Fact]
    public void HoldingFire1ThrowsAtTheWeaponsDelayAndAMissSticksInTheFloor()
    {
        Fight();
        HashSet<Weapon> thrown = new HashSet<Weapon>();
        Host.Aim(-6, -4.5f);
        Input.SetButton("Fire1", true);
        // Sixty frames with Fire1 held must produce 4 or 5 distinct weapons, and the set keeps
        // every weapon that was ever alive.
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            thrown.UnionWith(All<Weapon>());
        }
        Input.SetButton("Fire1", false);
        Assert.InRange(thrown.Count, 4, 5);
        // The first throw, aimed at the floor at (-6, -4.5), sticks: it turns kinematic with its
        // collider off, leaves a dirt splash and is gone after a second.
        Weapon first = thrown.First();
        Assert.True(first.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(first.GetComponent<Collider2D>().enabled);
        Assert.Contains(All<Transform>(), t => t.name == "DirtSplash(Clone)");
        Wait(1);
        Assert.False(first);
    }

    [Fact]
    public void TheMouseAimsAtTheMonsterUnderItAndTheStickFromTheCursor()
    {
        Fight();
        Monster goblin = Goblin(-7);
        // The cursor sits 0.3 right of and 0.5 above the goblin, yet the throw angle points from
        // the projectile origin to the goblin's center within half a degree. Mouse aiming also
        // hides the aim cursor.
        Host.Aim(goblin.transform.position.x + 0.3f, goblin.transform.position.y + 0.5f);
        Input.SetButton("Fire1", true);
        Engine.Frame();
        Vector3 origin = Herrmann.herrmann.projectileOrigin.position, target = goblin.transform.position;
        Assert.InRange(PlayerControls.playerControls.angle - Mathf.Atan2(target.y - origin.y, target.x - origin.x) * Mathf.Rad2Deg, -0.5f, 0.5f);
        Assert.False(Herrmann.herrmann.aimCursor.gameObject.activeSelf);

        // Any Horizontal input switches to gamepad mode, shows the cursor and turns the aim to
        // about 0 degrees.
        Input.SetAxis("Horizontal", 1);
        Engine.Frame();
        Assert.True(PlayerControls.playerControls.gamePad);
        Assert.True(Herrmann.herrmann.aimCursor.gameObject.activeSelf);
        Assert.InRange(PlayerControls.playerControls.angle, -5, 5);
    }

    [Fact]
    public void AHitDamagesKnocksBackAndBounces()
    {
        Fight();
        Monster goblin = Goblin(-7);
        goblin.currentHP = 3;
        Host.Aim(goblin.transform.position.x, goblin.transform.position.y);
        Input.SetButton("Fire1", true);
        Engine.Frame();
        Input.SetButton("Fire1", false);
        Weapon axe = null;
        // The condition stores the first thrown weapon while waiting for the hit that takes 3 HP
        // to 2. Two frames later the goblin is pushed left, and the axe bounces upward under a
        // gravity scale of 1.
        WaitFor(() => (axe = All<Weapon>().FirstOrDefault()) && goblin.currentHP == 2, 2, "the hit");
        Engine.Frame();
        Engine.Frame();
        Assert.True(goblin.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.True(axe.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Equal(1, axe.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void PiercingExplosiveAndArmorBreakingWeaponsActAsTheirSettingsSay()
    {
        Fight();
        // Piercing lets one throw at the goblin at -8.3 also kill the nearer one at -7.5.
        Axe.piercing = true;
        Monster near = Goblin(-7.5f), far = Goblin(-8.3f);
        ThrowAt(far);
        Assert.True(near.dead && far.dead);
        WaitFor(() => All<Weapon>().Length == 0, 2, "the axes gone");

        Axe.piercing = false;
        // An explosive axe leaves exactly one explosion.
        Axe.explosiv = true;
        Monster target = Goblin(-7);
        ThrowAt(target);
        Assert.Single(All<Explosion>());
        WaitFor(() => All<Weapon>().Length + All<Explosion>().Length == 0, 2, "the axes and the explosion gone");

        Axe.explosiv = false;
        // With destroyedByArmor set, the hit knocks off the helmet, and the weapon is gone 0.05
        // seconds later.
        Axe.destroyedByArmor = true;
        Monster armored = Goblin(-7);
        armored.TakeArmor();
        Host.Aim(armored.transform.position.x, armored.transform.position.y);
        Input.SetButton("Fire1", true);
        Engine.Frame();
        Input.SetButton("Fire1", false);
        WaitFor(() => !armored.armorHelmet.activeSelf, 2, "the hit on the helmet");
        Wait(0.05f);
        Assert.Empty(All<Weapon>());
    }
}
