using UnityEngine;

public class Pause : MonoBehaviour {
	public static Pause pause;
	private float pauseCountdown;

	void Singelton() {
		if (!pause) {
			pause = this;
		}
		else if (pause != this) {
			Destroy(gameObject);
		}
	}

	void Awake() {
		Singelton();
	}

	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if (pauseCountdown > 0) {
			PauseCountdown();
		}
	}

	private void PauseCountdown() {
		if (pauseCountdown > Time.unscaledDeltaTime) {
			pauseCountdown -= Time.unscaledDeltaTime;
		}
		else {
			pauseCountdown = 0;
			UnpauseGame();
		}
	}

	/// <summary>
	/// Zero time scale freezes Time.deltaTime too, so a time above zero counts down in real time.
	/// </summary>
	public void PauseGame(float time = 0) {
		if (time > 0) {
			pauseCountdown = time;
		}
		Time.timeScale = 0;
	}

	public void UnpauseGame() {
		Time.timeScale = 1;
	}
}
