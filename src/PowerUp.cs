/*
 * A collected power-up that acts once, on Start. A PIG spawns a bonus pig through the level
 * controller, registers it, and vanishes after one second. Any other type plays its sound and
 * shows its icon and notification text. AXEPLODE then passes true to the level's rage. Other types
 * hand their library entry and duration to the current power-ups. These vanish after five seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUp : MonoBehaviour {

    public enum powerUpType {RANDOM, PIG, FIRE, ICE, MUD, LIGHTNING, ATTACKSPEED, DOUBLEDAMAGE, AXEPLODE};

    public Color color;
    public SpriteRenderer spriteRenderer;
    public AudioClip sound;
    public GameObject hitEffect;
    public powerUpType type;
    public bool attackModifier;
    public float time;
    public Text text;
    public string notificationText;
    public Sprite icon;
    public Sprite uiIconSmall;

    // Use this for initialization
    void Start() {
	    if (type == powerUpType.PIG) {
		    SpawnBonusPig();
		    Destroy(gameObject, 1f);
	    }
	    else {
		    AddPowerUp();
		    Destroy(gameObject, 5f);
	    }
    }

    // Update is called once per frame
    void Update() {

    }

    void SpawnBonusPig() {
	    Instantiate(LevelController.level.pig, transform.position, Quaternion.identity);
	    LevelController.level.RegisterPig();
    }

    void AxeplodeReady() {
	    LevelController.level.AddRage(true);
    }

    public void AddPowerUp() {
	    // AddPowerUp is public, so the PIG check keeps it from acting on pigs when called from
	    // elsewhere.
	    if (type != powerUpType.PIG) {
		    AudioPlayer.audioPlayer.PlaySound(sound, 1f);
		    spriteRenderer.sprite = icon;
		    text.text = notificationText;
		    if (type == powerUpType.AXEPLODE) {
			    AxeplodeReady();
		    }
		    else {
			    // The power-up lasts for time, looked up again by type from the library rather
			    // than passing this object.
			    CurrentPowerUps.currentPowerUps.AddPowerUp(PowerUpLibrary.powerUpLibrary.GetPowerUpByType(type), time);
		    }
	    }
    }
}
