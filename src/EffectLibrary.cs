/*
 * Serializable name-to-prefab pairs feed a single scene-wide library that looks effects up by
 * name; a second library instance destroys its own GameObject in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable()]
public class Effect
{
    public GameObject effect;
    public string name;
}

public class EffectLibrary : MonoBehaviour {

    public static EffectLibrary effectLibrary;
    public List<Effect> effects;

    private void Singelton()
    {
        if (effectLibrary == null)
        {
            effectLibrary = this;
        }
        else
        if (effectLibrary != this)
        {
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        Singelton();
    }

    //input is the name of the effect as string, the Gameobject will be returned
    public GameObject GetEffectByName(string name)
    {
        // A linear search returns the first entry whose name matches exactly, so later duplicates
        // are never reached; no match returns null.
        for (int i = 0; i < effects.Count; i++)
        {
            if(effects[i].name == name)
            {
                return effects[i].effect;
            }
        }

        return null;
    }
}
