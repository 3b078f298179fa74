/*
 * Pairs a spawnable kind with its prefab, and picks a random concrete kind for RANDOM_MONSTER
 * requests.
 */
using UnityEngine;

[System.Serializable]
public class SpawnObject {

	public enum Objects{
		GOBLIN,
		SMALL_GOBLIN,
		ROGUE,
		CROSSBOW_GOBLIN,
		GARGOYLE,
		FLYING_GOBLET,
		POWERUP,
		GOBLET,
		AIRSHIP,
		RANDOM_MONSTER
	}

	public Objects type;
	public GameObject obj;

	//Return a Random Monster type
	//Airship is not included yet bc it is very immbalanced
	public static Objects getRandomMonsterType() {
        // Integer Random.Range excludes 7, so i runs from 0 to 6 and each case has one chance in
        // seven; AIRSHIP, GOBLET and RANDOM_MONSTER are never returned.
        int i = Random.Range(0, 7);
        switch (i) {
        case 0:
            return Objects.GOBLIN;
        case 1:
            return Objects.SMALL_GOBLIN;
        case 2:
            return Objects.ROGUE;
        case 3:
            return Objects.CROSSBOW_GOBLIN;
        case 4:
            return Objects.GARGOYLE;
        case 5:
            return Objects.FLYING_GOBLET;
        case 6:
            return Objects.POWERUP;
        default:
            return Objects.GOBLIN;
        }
    }
}
