using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WaveAction
{

	//Type of the action
	//SPAWN - spawn things
	//DELAY - wait for a period of time
	//ADVICE - post an advice in the UI
    public enum ActionType{
		SPAWN,
		DELAY,
		ADVICE
	}
	public ActionType actionType;

	//Which object(s) the action has to spawn (can be multiple)
	public List<MonsterSetup> toSpawn;

	//Position where the thing will be Spawned
	//RANDOM - random position in specific order
	//LEFT - Goes through all spots on the Left
	//RIGHT - Goes through all spots on tye right
	//BOTH - Spawns all left and right at the same time
	//SWITCHING - Left -> Right -> Switches
	public enum PositionSelection{
		RANDOM,
		LEFT,
		RIGHT,
		BOTH,
		SWITCHING
	};

	//Positon Selection
	public PositionSelection position;

	//Amount of objects to be Spawned (also used for specifing seconds in DELAY)
	public int amount;

	//Interval between spawns in seconds
	public float interval;
	public float intervalMax;

	//Delay in seconds after all spawns
	public float delayTime;

	//Text to display if ADVICE
	public string adviceText;

	//Position of the UI text
	public Vector2 advicePosition;

	//Position of the UI arrow (up, left, right)
	public Advice.AdviceArrowPosition arrowPosition;

	//Object spawnded on PlayerInteraction
	public GameObject playerInteraction;
	public Vector2 playerInteractionPosition;
}
