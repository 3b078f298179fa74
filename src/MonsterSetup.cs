using UnityEngine;

[System.Serializable]
public class MonsterSetup
{
	//Which Equipment -the monster carries (Shield and Heavy Shield can only be carried by the Goblin)
	public enum Equipment{
		NONE,
		ARMOR,
		SHIELD,
		HEAVY_SHIELD
	}

	public Equipment equip;
	public PowerUp.powerUpType powerUpType;
	public SpawnObject.Objects obj;
}
