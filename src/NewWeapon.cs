/*
 * On start, equips its weapon on Herrmann, also as weaponBeforeAxeplode when schwermann is set,
 * then destroys itself.
 */
using UnityEngine;

public class NewWeapon : Booster
{
	public GameObject weapon;

	protected override void Start()
	{
		base.Start();

		ChangeWeapon();
	}

	void ChangeWeapon()
	{
		Herrmann.herrmann.currentWeapon = weapon;
		if (Herrmann.herrmann.schwermann)
		{
			Herrmann.herrmann.weaponBeforeAxeplode = weapon;
		}
		Destroy(gameObject);
	}
}
