/*
 * Keeps a single scene-wide set of booster prefab lists, one per level, reachable through the
 * static boosterLibrary field; a second instance destroys its own GameObject in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoosterLibrary : MonoBehaviour {

    public static BoosterLibrary boosterLibrary;
    public List<GameObject> boostersLevel1, boostersLevel2, boostersLevel3;
	
    private void Singelton()
    {
        if (boosterLibrary == null)
        {
            boosterLibrary = this; 
        }
        else
        if (boosterLibrary != this)
        {
            Destroy(gameObject); 
        }
    }

    void Awake()
    {
        Singelton();
    }

    /// <summary>
    /// Picks uniformly from the list for levels 1 to 3 and returns null for any other level; an
    /// empty list for a valid level throws, because index 0 is out of range.
    /// </summary>
    public GameObject GetRandomBooster(int level)
    {
        switch (level)
        {
            case 1:

                return boostersLevel1[Random.Range(0, boostersLevel1.Count)];
            case 2:
                return boostersLevel2[Random.Range(0, boostersLevel2.Count)];
            case 3:
                return boostersLevel3[Random.Range(0, boostersLevel3.Count)];
            default:
                return null;
        }
    }
}
