using UnityEngine;

public class MenuMusic : MonoBehaviour {

	public static MenuMusic menuMusic;

	void Awake() {
		Singleton();
	}

	/// <summary>
	/// The first music object survives scene loads so menu music keeps playing; duplicates from
	/// reloaded scenes are removed.
	/// </summary>
	void Singleton() {
		if (!menuMusic) {
			menuMusic = this;
			DontDestroyOnLoad(this);
		}
		else if (menuMusic != this) {
			Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
