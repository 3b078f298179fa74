/*
 * Holds a single shared list of kind-to-prefab entries and looks up prefabs by kind.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnableObjectsLibrary : MonoBehaviour {

    public static SpawnableObjectsLibrary spawnableObjectsLibrary;

    public List<SpawnObject> objectList;

    //Make this to a Singelton
    void Singelton() {
        if (spawnableObjectsLibrary == null)
        {
            spawnableObjectsLibrary = this;
        }
        else if (spawnableObjectsLibrary != this)
        {
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        Singelton();
    }

    //Get a spawnable Object by the SpawnObject.Enum Type
    public GameObject GetSpawnableObjectByType(SpawnObject.Objects _searchedObj)
    {
        if(objectList.Count > 0)
        {
            // RANDOM_MONSTER is swapped for a concrete kind before the search, so the list needs
            // no RANDOM_MONSTER entry of its own.
            if(_searchedObj == SpawnObject.Objects.RANDOM_MONSTER)
            {
                _searchedObj = SpawnObject.getRandomMonsterType();
            }
            for (int i = 0; i < objectList.Count; i++)
            {
                // The first matching entry with a prefab wins; entries with none are skipped, and
                // no match or an empty list returns null.
                if(objectList[i].type == _searchedObj && objectList[i].obj != null)
                {
                    return objectList[i].obj;
                }
            }
        }
        return null;
    }
}
