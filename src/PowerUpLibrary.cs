/*
 * Keeps one scene-wide instance in a static field, chosen in Awake, and hands out power-up prefabs
 * from an inspector list, either at random or by the type on each prefab's PowerUp component.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpLibrary : MonoBehaviour
{
    public static PowerUpLibrary powerUpLibrary;

    public List<GameObject> powerUps;

    private void Singelton()
    {
        if (powerUpLibrary == null)
        {
            powerUpLibrary = this;
        }
        else if (powerUpLibrary != this)
        {
            // A later copy destroys its whole GameObject, so the first instance to register stays
            // in the static field.
            Destroy(gameObject);
        }
    }

    private void Awake()
    {
        Singelton();
    }

    public GameObject GetRandomPowerUp()
    {
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Count-1. An
        // empty list throws.
        return powerUps[Random.Range(0, powerUps.Count)];
    }

    public GameObject GetPowerUpByType(PowerUp.powerUpType type)
    {
        for (var i = 0; i < powerUps.Count; i++)
            if (powerUps[i].GetComponent<PowerUp>().type == type)
                return powerUps[i];
        // Returns null when nothing matches. If several prefabs share a type, the first in list
        // order wins.
        return null;
    }
}
