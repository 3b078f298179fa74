using System.Collections.Generic;
using UnityEngine;

public class Wave : MonoBehaviour {

    //A list of actions per Wave
    //E.g. Spawn Monster, Spawn Miner, Delay Time...

    public List<WaveAction> actionList;

	void Start () {
		
	}
	
	void Update () {
		
	}

	/// <summary>
	/// Builds amountActions SPAWN actions, each with one random unequipped monster at a random
	/// position.
	/// </summary>
	public void createRandomizedData(int amountActions){
		int amountIncreaser = 5;
		this.actionList = new List<WaveAction> ();
		for (int i = 0; i < amountActions; i++) {
			//TYPE
			WaveAction tmpAction = new WaveAction();
			tmpAction.actionType = WaveAction.ActionType.SPAWN;

			//POSITION
			tmpAction.position = WaveAction.PositionSelection.RANDOM;


			//Equip
			MonsterSetup monSet = new MonsterSetup();
			monSet.equip = MonsterSetup.Equipment.NONE;

			//TO SPAWN
			monSet.obj = SpawnObject.Objects.RANDOM_MONSTER;

			tmpAction.toSpawn = new List<MonsterSetup>();
			tmpAction.toSpawn.Add(monSet);


			//AMOUNT
			tmpAction.amount = Random.Range (i, amountIncreaser);

			//INTERVAL and INTERVALMAX
			tmpAction.interval = Random.Range(0.1f, 2f);
			// The float range includes both ends, so intervalMax is always at least interval, from
			// 0.1 up to 3 seconds.
			tmpAction.intervalMax = Random.Range(tmpAction.interval, 3f);
	
			//Add to LIST
			this.actionList.Add (tmpAction);

			amountIncreaser += 5;
		}
	}
}
