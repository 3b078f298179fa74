/*
 * Runs the main menu. It shows the setup's version text, preselects the start button for keyboard
 * or controller navigation, quits on Escape, and loads scenes by build index from the button
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MainMenuUI : MonoBehaviour {
	public static MainMenuUI ui;
	public Button startBtn, howToBtn, creditsBtn;
	public Text version;

	// Use this for initialization
	void Start () {
		version.text = GameSetup.setup.version;
		EventSystem.current.SetSelectedGameObject(startBtn.gameObject);
	}

	/// <summary>
	/// Keeps the first instance in the static ui field; any later instance destroys its whole
	/// GameObject.
	/// </summary>
	void Singleton() {
		if (!ui) {
			ui = this;
		}
		else if (ui != this) {
			Destroy(gameObject);
		}
	}

	void Awake () {
		Singleton();
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}

	public void StartGame() {
		SceneManager.LoadScene(2);
	}

	public void Credits() {
		SceneManager.LoadScene(5);
	}

	public void HowTo() {
		SceneManager.LoadScene(6);
	}
}
