using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Offers three random boosters from categories 1, 2 and 3, plus a fixed coin reward as option "d".
/// </summary>
public class SelectBooster : MonoBehaviour {

	//MonoBehaviour Component for the Boosterselection Object
	public static SelectBooster booster;

	//Audioclip for the Booster selection
	public AudioClip selectBooster;
	public AudioClip selectBoosterCoin;

	//UI Components
	public Button slotABtn;
	public Button slotBBtn;
	public Button slotCBtn;

	public Image slotAImg;
	public Image slotBImg;
	public Image slotCImg;

	public Text slotATxt;
	public Text slotBTxt;
	public Text slotCTxt;

	public Text description;

	//Objects that get Spawned in LevelBeginn
	public GameObject slotA;
	public GameObject slotB;
	public GameObject slotC;

	//Make this to a Singelton
	void Singleton() {
		if (!booster) {
			booster = this;
		}
		else if (booster != this) {
			Destroy (gameObject);
		}
	}

	//Execute Singelton
	void Awake() {
		Singleton();
	}

	//Execute Booster Setup on Gamestart
	void OnEnable () {
		SetBooster ();
	}

	/// <summary>
	/// Draws from the category until the booster does not grant the current weapon or the current
	/// special weapon. Each draw is independent, so the loop runs until such a booster comes up.
	/// </summary>
	GameObject GetUnusedBooster(int category){
		GameObject pickedBooster;

		//Check if picked booster is already in use
		bool retry = false;
		do{

			//Get Random Booster from Category
			pickedBooster = BoosterLibrary.boosterLibrary.GetRandomBooster (category);

			//When the random Booster is anItemWeaponBooster and the weapon is the same as Herrmanns currentWeapon retry picking one until its not
			if (pickedBooster.GetComponent<NewWeapon> () && pickedBooster.GetComponent<NewWeapon> ().weapon == Herrmann.herrmann.currentWeapon) {
				retry = true;
			} else if (Herrmann.herrmann.specialWeapon && pickedBooster.GetComponent<ChanceThrowingWeapon> () && pickedBooster.GetComponent<ChanceThrowingWeapon> ().weapon == Herrmann.herrmann.specialWeapon) {
				//When the random Booster is anItemWeaponBooster or a Throwing Weapon and the weapon is the same as Herrmanns currentWeapon retry picking one until its not
				retry = true;
			} else {
				retry = false;
			}

		} while (retry);
		return pickedBooster;
	}

	//Booster Setup
	void SetBooster () {
		GameObject currentBooster;

		//Set Booster Slot A
		currentBooster = GetUnusedBooster (1);
		slotA = currentBooster;
		slotAImg.sprite = currentBooster.GetComponent<Booster> ().icon;
		slotATxt.text = "" + currentBooster.GetComponent<Booster> ().price;
		if (currentBooster.GetComponent<Booster> ().price > PlayerData.data.coins) {
			slotATxt.color = new Color32 (206, 90, 90, 255);
		} else {
			slotATxt.color = Color.white;
		}

		//Set Booster Slot B
		currentBooster = GetUnusedBooster (2);
		slotB = currentBooster;
		slotBImg.sprite = currentBooster.GetComponent<Booster> ().icon;
		slotBTxt.text = "" + currentBooster.GetComponent<Booster> ().price;
		if (currentBooster.GetComponent<Booster> ().price > PlayerData.data.coins) {
			slotBTxt.color = new Color32 (206, 90, 90, 255);
		} else {
			slotBTxt.color = Color.white;
		}
		//Set Booster Slot C
		currentBooster = GetUnusedBooster (3);
		slotC = currentBooster;
		slotCImg.sprite = currentBooster.GetComponent<Booster> ().icon;
		slotCTxt.text = "" + currentBooster.GetComponent<Booster> ().price;
		if (currentBooster.GetComponent<Booster> ().price > PlayerData.data.coins) {
			slotCTxt.color = new Color32 (206, 90, 90, 255);
		} else {
			slotCTxt.color = Color.white;
		}
	}

	/// <summary>
	/// The slot keys "a" to "d" must match the strings passed by the UI buttons. Any other key
	/// leaves the text unchanged.
	/// </summary>
	public void ShowDescription(string slot){
		switch(slot){
		case "a":
			description.text = slotA.GetComponent<Booster> ().description;
			break;
		case "b":
			description.text = slotB.GetComponent<Booster> ().description;
			break;
		case "c":
			description.text = slotC.GetComponent<Booster> ().description;
			break;
		case "d":
			description.text = "Get 15 coins.";
			break;
		}
	}

	//Actions that get executed when one of the options of the Boosterselection are selected
	public void SelectSlot (string slot) {
		switch (slot) {
		case "a":
			if (slotA.GetComponent<Booster> ().price <= PlayerData.data.coins) {
				
				// The selected booster is instantiated from the slot prefab at the panel position.
				Instantiate (slotA, transform.position, Quaternion.identity);
				LevelController.level.BoosterSelected ();
				// Coins are removed using the price read before the purchase, after the level has
				// been told a booster was chosen.
				PlayerData.data.RemoveCoins (slotA.GetComponent<Booster> ().price);
				AudioPlayer.audioPlayer.PlaySound (selectBooster);
				description.text = string.Empty;
				// Hiding the panel ends the selection. Enabling it again rolls a new set of
				// offers.
				gameObject.SetActive (false);
			}
			break;
		case "b":
			if (slotB.GetComponent<Booster> ().price <= PlayerData.data.coins) {
				Instantiate (slotB, transform.position, Quaternion.identity);
				LevelController.level.BoosterSelected ();
				PlayerData.data.RemoveCoins (slotB.GetComponent<Booster> ().price);
				AudioPlayer.audioPlayer.PlaySound (selectBooster);
				description.text = string.Empty;
				gameObject.SetActive (false);
			}
			break;
		case "c":
			if (slotC.GetComponent<Booster> ().price <= PlayerData.data.coins) {
				Instantiate (slotC, transform.position, Quaternion.identity);
				LevelController.level.BoosterSelected ();
				PlayerData.data.RemoveCoins (slotC.GetComponent<Booster> ().price);
				AudioPlayer.audioPlayer.PlaySound (selectBooster);
				description.text = string.Empty;
				gameObject.SetActive (false);
			}
			break;
		case "d":
			// Option "d" is always available and adds 15 coins without a price check.
			PlayerData.data.AddCoins (15);
			LevelController.level.BoosterSelected ();
			AudioPlayer.audioPlayer.PlaySound (selectBoosterCoin);
			description.text = string.Empty;
			gameObject.SetActive (false);
			break;
		}
	}
}
