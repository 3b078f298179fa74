/*
 * Holds a level's inspector-set setup: backdrop sprites, music, extra objects with positions,
 * starting pigs and waves. For endless levels, Awake replaces each listed wave with a freshly
 * randomized one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AdditionalLevelObjects {
	public GameObject obj;
	public Vector2 pos;
}

public class Level : MonoBehaviour {

	public int levelId;
	public string levelName;
	public bool endlessLevel;
	public bool finalLevel;
	public Sprite sky;
	public Sprite clouds;
	public Sprite skyline;
	public List<AdditionalLevelObjects> additionalObjects;
	public AudioClip backgroundMusic;
	public int pigsAtStart;
	//should the first booster wave be skipped?
	public bool skipFirstBooster;
	public List<Wave> waves;

	// Use this for initialization
	void Awake () {
		if (endlessLevel) {
			// The inspector list length fixes how many waves are made; entry i gets a new Wave on
			// its own GameObject, built from its 1-based number (first entry gets 1).
			for (int i = 0; i < waves.Count; i++) {
				GameObject wavesGO = new GameObject();
				wavesGO.AddComponent<Wave>();
				Wave tmpWave = wavesGO.GetComponent<Wave>();
				tmpWave.createRandomizedData(i+1);
				waves[i] = tmpWave;
			}
		}
	}
}
