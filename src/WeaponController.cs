/*
 * Base behavior for projectiles aimed at a target point, with virtual Start, Update, FixedUpdate,
 * trigger and Bounce hooks. Start jitters the target by misalignment and turns the object toward
 * it. FixedUpdate pushes it forward at constant speed until it bounces off a monster or sticks in
 * the floor. Sticking makes it inert and starts a fade timer, after which Update destroys it.
 * Monster hits feed the level's combo, coins and rage; a projectile ending with no hit resets the
 * combo when resetCombo is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponController : MonoBehaviour {

	protected Rigidbody2D rBody;
	protected SpriteRenderer spriteRenderer;
	/// <summary>
	/// Prefab instantiated for each sound; it must carry an AudioController.
	/// </summary>
	public GameObject audioPlayer;
	public GameObject sprite;
	public List<Sprite> normalSprite;
	public List<Sprite> stuckSprite;
	public GameObject hitEffect;
	public GameObject stuckEffect;

	public float movementSpeed;
	public List<AudioClip> hitSounds;
	public List<AudioClip> stuckSounds;


	public bool resetCombo = true;
	public float shootingDelay;
	public float knockbackFactor = 1;
	public float rageFactor = 0.1f;
	public float shakeAmount;
	public float bounceAngular;
	public float misalignment;
	public Vector3 target;
	public float damage;
	protected bool stuck;
	/// <summary>
	/// Seconds, in scaled time, a stuck projectile stays before Update destroys it.
	/// </summary>
	public float fadeTime;
	private float fadeCountdown;
	private bool fading;

	private int currentSprite;
	/// <summary>
	/// Monsters this projectile has hit; zero counts as a miss for combo resets.
	/// </summary>
	protected int combosCounter;
	protected bool bounced;

	protected GameObject currentAudioPlayer;

	// Use this for initialization
	protected virtual void Start () {
		rBody = GetComponent<Rigidbody2D>();
		spriteRenderer = sprite.GetComponent<SpriteRenderer>();
		// The index is drawn from stuckSprite's count but also used for normalSprite, which needs
		// at least as many entries.
		currentSprite = Random.Range(0,stuckSprite.Count);
		spriteRenderer.sprite = normalSprite[currentSprite];
		if (misalignment > 0) {
			// Each axis moves on its own by up to ±misalignment, e.g. 0.5 can turn (4,2) into
			// (4.3,1.6).
			target = new Vector3(target.x + Random.Range(misalignment * -1, misalignment), target.y + Random.Range(misalignment * -1, misalignment), target.z);
		}
		// Points the local x axis at the target; FixedUpdate's relative force relies on this.
		transform.right = (target - transform.position).normalized;
		if (transform.right.x < 0) {
			sprite.GetComponent<SpriteRenderer>().flipX = true;
			sprite.GetComponent<Animator>().SetBool("rotateInverted", true);
		}
		else {
			sprite.GetComponent<SpriteRenderer>().flipX = false;
			sprite.GetComponent<Animator>().SetBool("rotateInverted", false);
		}
	}

	// Update is called once per frame
	protected virtual void Update () {
		// The countdown starts in FixedUpdate once the projectile is stuck.
		if (fading) {
			if (fadeCountdown > 0) {
				fadeCountdown -= Time.deltaTime;
			}
			else {
				Destroy(gameObject);
			}
		}
	}

	protected virtual void FixedUpdate () {
		if(!stuck && !bounced) {
			// Pushes along local right, then clamps the speed to movementSpeed.
			rBody.AddRelativeForce(Vector2.right * movementSpeed);
			rBody.velocity = movementSpeed * rBody.velocity.normalized;
		}
		else if (stuck && !fading) {
			fading = true;
			fadeCountdown = fadeTime;
			transform.rotation = Quaternion.identity;
			sprite.transform.rotation = Quaternion.identity;
			rBody.isKinematic = true;
			GetComponent<Collider2D>().enabled = false;
			sprite.GetComponent<Animator>().enabled = false;
			spriteRenderer.sprite = stuckSprite[currentSprite];
		}
		// Flying projectiles that no camera renders are removed; stuck ones wait for the fade.
		if (!spriteRenderer.isVisible && !stuck) {
			Destroy(gameObject);
		}
	}

	//might need to be overwritten
	protected virtual void OnTriggerEnter2D(Collider2D col) {
		switch (col.tag) {
			case "Floor":
				stuck = true;
				// Hitting the floor before any monster counts as a miss and resets the combo.
				if (combosCounter == 0 && resetCombo) {
					LevelController.level.ResetCombo();
				}
				transform.position = new Vector2(transform.position.x + Random.Range(-.2f,.2f), transform.position.y);
				CamShaker.camShaker.Shake(shakeAmount, 0.1f);
				Instantiate(stuckEffect, new Vector2(transform.position.x, transform.position.y + 0.35f), Quaternion.Euler(0f, 0f, -90f));
				currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
				currentAudioPlayer.GetComponent<AudioController>().Play(stuckSounds[Random.Range(0, stuckSounds.Count)], 1f);
				break;
			case "Monster":
				// Sound, effect, combo and bounce follow only when the monster's Hit returns true.
				if (col.GetComponent<Monster>().Hit(damage, knockbackFactor, false, false)) {
					currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
					currentAudioPlayer.GetComponent<AudioController>().Play(hitSounds[Random.Range(0, hitSounds.Count)], 1f);
					Instantiate(hitEffect, new Vector2(col.transform.position.x, col.transform.position.y + -0.5f), Quaternion.identity);
					ComboCounter();
					Bounce();
				}
				break;
			case "EnemyProjectile":
				// Passes this position to Deflect; objects with no Deflect method ignore it.
				col.SendMessage("Deflect", transform.position, SendMessageOptions.DontRequireReceiver);
				break;
		}
	}

	/// <summary>
	/// The first hit adds rageFactor. Each later hit by the same projectile also drops a coin worth
	/// 1 and adds rageFactor times the level's current combo, read after AddCombo. For example, 0.1
	/// × 5 = 0.5 at a combo of 5.
	/// </summary>
	protected void ComboCounter() {
		combosCounter++;
		LevelController.level.AddCombo(1);
		if (combosCounter > 1) {
			GameObject coin = Instantiate(ItemLibrary.itemLibrary.GetItemByName("Coin"), transform.position, Quaternion.identity);
			coin.GetComponent<Coin>().amount = 1;
			LevelController.level.AddRage(rageFactor * LevelController.level.currentCombo);
		}
		else {
			LevelController.level.AddRage(rageFactor * 1f);
		}
	}

	/// <summary>
	/// Turns on gravity and relaunches with force (±1, bounceAngular) × 15, the sign following the
	/// horizontal direction of travel. Setting bounced ends the forward push.
	/// </summary>
	protected virtual void Bounce() {
		bounced = true;
		rBody.gravityScale = 1;
		float direction;
		if (transform.right.x > 0) {
			direction = 1;
		}
		else {
			direction = -1;
		}
		rBody.velocity = Vector2.zero;
		rBody.AddForce(new Vector2(direction, bounceAngular) * 15);
	}

	protected void OnDestroy() {
		// Covers projectiles that end without any hit and without sticking, such as leaving the
		// screen; stuck ones already reset on the floor.
		if (combosCounter == 0 && !stuck && resetCombo) {
			LevelController.level.ResetCombo();
		}
	}
}
