/*
 * On start, gives the player its weapon and chance as the special weapon, then removes itself
 * after one second.
 */
using UnityEngine;

public class ChanceThrowingWeapon : Booster {

    public GameObject weapon;
    public int chance;

    protected override void Start () {
        Herrmann.herrmann.specialWeapon = weapon;
        Herrmann.herrmann.specialWeaponChance = chance;
        Destroy(gameObject, 1f);
    }
}
