/*
 * Drives one thrown projectile from spawn to removal. On start it picks matching sprites, faces
 * the sprite by its angle and may take on a random attack power-up. It then gets one launch
 * impulse if gravity is on, or a constant-speed push each physics step if it is off. Monster hits
 * deal damage and elemental effects, then bounce, pass through or destroy it. Floor hits can
 * explode it or stick it in the ground. After a deflection it falls under gravity and hits only
 * show effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour {

	private Rigidbody2D rBody;
	public SpriteRenderer spriteRenderer;
	public List<Sprite> normalSprite;
	public List<Sprite> stuckSprite;

	[HeaderAttribute("Weapon Settings")]
	[Tooltip("Die Wucht mit der Waffe bewegt wird")]
	public float force = 10;
	[Tooltip("Soll die Waffe nach einem Treffer weiter hüpfen?")]
	public bool bounce = true;
	[Tooltip("Der Winkel in dem eine Waffe nach einem Treffer weiter springt")]
	public float bouncedAngle = 45f;
	[Tooltip("Die Wucht mit der die Waffe weiter springt")]
	public float bounceForce = 300f;
	[Tooltip("Bleibt die Waffe im Boden stecken oder soll sie vom Boden abprallen?")]
	public bool stuckInGround = true;
	[Tooltip("Schaden der Waffe")]
	public int damage = 1;
	[Tooltip("Kann die Waffe gegnerische Geschosse abwehren?")]
	public bool deflect = true;
	[Tooltip("Soll die Waffe durch Gegner hindurch fliegen?")]
	public bool piercing;
	[Tooltip("Soll die Waffe Rüstung ignorieren?")]
	public bool armorPiercing;
	[Tooltip("Zerstrümmert gefrorene Gegner")]
	public bool crushing;
	[Tooltip("Waffe bleibt in Rüstungen stecken/wird zerstört")]
	public bool destroyedByArmor;
	[Tooltip("Ist die Waffe explosiv?")]
	public bool explosiv;
	[Tooltip("Radius der Explosion")]
	public Explosion.Size explosionRadius;
	[Tooltip("Die Zeit die zwischen zwei Schüssen vergehen muss")]
	public float shootingDelay = .25f;
	[Tooltip("Der Faktor um den die Ragebar ansteigt")]
	public float rageFactor = .05f;
	[Tooltip("Die Wucht mit der Gegner zurück gestoßen werden.")]
	public float knockBackFactor = .5f;
	[Tooltip("Macht die Waffe etwas ungenauer, die Waffe kann +/- den angegebenen Grad abweichen")]
	public float misalignment;

	[Tooltip("Soll die Waffe zu Herrmann zurück fliegen?")]
	public bool boomerang;
	[Tooltip("Intensität des Camerashake")]
	public float shakeAmount = .01f;
	[Tooltip("Wie schnell soll die Waffe rotieren?")]
	public float animationSpeed = 1;
	/// <summary>
	/// Seconds between ghost copies in the trail left while a power-up effect is attached.
	/// </summary>
	private float particleSpawnRate = 0.025f;
	[Tooltip("Soll die Waffe von der Munition her begrenzt sein?")]
	public bool ammoLimit;


	/// <summary>
	/// Set once on sticking in the floor; FixedUpdate then stops moving the projectile.
	/// </summary>
	private bool stuck;
	private float particleCooldown;
	/// <summary>
	/// Once true, the movement push and Bounce stop, Hit deals no damage and further deflections
	/// are ignored.
	/// </summary>
	private bool deflected;
	/// <summary>
	/// One index into both sprite lists, so the stuck look matches the flying one.
	/// </summary>
	private int currentSprite;
	public GameObject powerUpEffect;
	/// <summary>
	/// After a bounce, FixedUpdate holds the speed at bounceForce/50.
	/// </summary>
	private bool bounced;
	public List<AudioClip> hitSounds;
	public List<AudioClip> stuckSounds;
	public List<AudioClip> deflectSound;
	public List<AudioClip> destroySounds;

	/// <summary>
	/// Heading in degrees about the z axis: 0 points right, 90 up. Bounce overwrites it.
	/// </summary>
	public float angle;
	// Use this for initialization
	void Start () {
		rBody = GetComponent<Rigidbody2D>();
		// The index is drawn from stuckSprite's count but also indexes normalSprite, so
		// normalSprite needs at least as many entries.
		currentSprite = Random.Range(0,stuckSprite.Count);
		spriteRenderer.sprite = normalSprite[currentSprite];
		spriteRenderer.GetComponent<Animator>().speed = animationSpeed;
		RotationDirection();
		CheckForPowerUp();
		// Gravity-driven projectiles get one impulse here; gravity-free ones are pushed in every
		// FixedUpdate instead.
		if (rBody.gravityScale > 0) {
			ThrowImpuls();
		}
		// With double damage active, the projectile is drawn 1.5 times larger and damage doubles,
		// e.g. 1 becomes 2.
		if (CurrentPowerUps.currentPowerUps.GetPowerUpByType(PowerUp.powerUpType.DOUBLEDAMAGE)) {
			transform.localScale = new Vector2(transform.localScale.x * 1.5f, transform.localScale.y * 1.5f);
			damage *= 2;
		}
	}

	/// <summary>
	/// Only while a power-up effect is attached, this drops a copy of the current sprite at 70%
	/// alpha. The copy sits under an empty parent with the projectile's scale, and FadeAlpha goes
	/// on that parent.
	/// </summary>
	void SpawnParticles() {
		if (powerUpEffect) {
			if (particleCooldown <= 0) {
				GameObject trail = new GameObject();
				trail.transform.localScale = transform.localScale;
				trail.transform.position = transform.position;
				GameObject particle = new GameObject();
				particle.transform.parent = trail.transform;
				particle.AddComponent<SpriteRenderer>();
				particle.GetComponent<SpriteRenderer>().sprite = spriteRenderer.sprite;
				particle.transform.localPosition = Vector2.zero;
				particle.transform.localScale = spriteRenderer.transform.localScale;
				particle.transform.rotation = spriteRenderer.transform.rotation;
				particle.GetComponent<SpriteRenderer>().color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0.7f);
				trail.AddComponent<FadeAlpha>();
				// Spawning resets the cooldown; otherwise it counts down by frame time. The first
				// copy appears on the first frame, since the cooldown starts at zero.
				particleCooldown = particleSpawnRate;
			} else {
				particleCooldown -= Time.deltaTime;
			}
		}
	}

	private void CheckForPowerUp() {
		GameObject attackModifier = CurrentPowerUps.currentPowerUps.GetRandomAttackModifier();
		// Random.Range(1, 10.1f) spans 9.1 and values up to 2 cover 1 of it, so about 11% of
		// throws take an active attack modifier. An effect already set in the inspector is not
		// replaced.
		if (attackModifier && Random.Range(1, 10.1f) <= 2 && !powerUpEffect) {
			powerUpEffect = attackModifier;
			// Only the modifier's RGB is used; the sprite keeps its own alpha.
			spriteRenderer.color = new Color(powerUpEffect.GetComponent<PowerUp>().color.r, powerUpEffect.GetComponent<PowerUp>().color.g, powerUpEffect.GetComponent<PowerUp>().color.b, spriteRenderer.color.a);
		}
	}

	// Update is called once per frame
	void Update () {
		SpawnParticles();
		// Once no camera renders the sprite, the projectile is removed, whether flying or stuck.
		if (!spriteRenderer.isVisible) {
			DestroyProjectile();
		}
	}

	private void RotationDirection() {
		// Angles in the left half (over 90 up to 180, or -180 up to under -90) flip the sprite and
		// reverse the spin. For example, 135 flips while 45 and -45 do not. Values outside
		// -180..180, such as 270, fall to the unflipped branch.
		if (angle > 90 && angle <= 180 || angle >= -180 && angle < -90) {
			spriteRenderer.GetComponent<SpriteRenderer>().flipX = true;
			spriteRenderer.GetComponent<Animator>().SetBool("rotateInverted", true);
		}
		else {
			spriteRenderer.GetComponent<SpriteRenderer>().flipX = false;
			spriteRenderer.GetComponent<Animator>().SetBool("rotateInverted", false);
		}
	}

	void FixedUpdate () {
		if (!stuck) {
			ConstantMovement();
			if (bounced) {
				// Keeps a bounced projectile's speed fixed while gravity bends its path; the
				// default 300 gives 6 units per second.
				rBody.velocity = (bounceForce / 50) * rBody.velocity.normalized;
			}
		}
	}

	/// <summary>
	/// One force of force*50 along the jittered direction, e.g. 500 with the default force of 10.
	/// </summary>
	void ThrowImpuls() {
		Vector3 direction = GetDirection();
		rBody.AddForce(direction * force * 50);
	}

	/// <summary>
	/// Acts only on gravity-free, undeflected projectiles. The push sets the heading, then the
	/// velocity is clamped to magnitude force, e.g. 10 units per second. GetDirection runs every
	/// step, so misalignment jitters the heading anew each physics frame.
	/// </summary>
	void ConstantMovement() {
		if (rBody.gravityScale == 0 && !stuck) {
			if (!deflected) {
				Vector3 direction = GetDirection();
				rBody.AddForce(direction * force);
				rBody.velocity = force * rBody.velocity.normalized;
			}
		}
	}

	Vector3 GetDirection() {
		float newAngle = angle;
		if (misalignment > 0) {
			// Uniform offset within ±misalignment degrees; e.g. 5 turns an angle of 90 into
			// anything from 85 to 95.
			newAngle += Random.Range(misalignment * -1, misalignment);
		}
		return Quaternion.AngleAxis(newAngle, Vector3.forward) * Vector3.right;
	}

	/// <summary>
	/// Only for bouncing, undeflected projectiles. It turns on gravity, clears the velocity and
	/// relaunches with bounceForce. The new angle is bouncedAngle if moving right or straight down
	/// (x of 0 matches the first test), else 180 minus it, e.g. 45 becomes 135.
	/// </summary>
	void Bounce() {
		if (bounce) {
			if (!deflected) {
				UseGravity();
				if (rBody.velocity.x >= 0) {
					angle = bouncedAngle;
				}
				else if (rBody.velocity.x <= 0) {
					angle = 180 - bouncedAngle;
				}
				rBody.velocity = Vector3.zero;
				Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
				rBody.AddForce(direction * bounceForce);
				CamShaker.camShaker.Shake(shakeAmount, 0.15f);
				// Switches FixedUpdate to holding the speed at bounceForce/50.
				bounced = true;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.tag == "Monster") {
			// Destroy takes effect after the frame, so after Explode the hit and bounce below
			// still run.
			if (explosiv) {
				Explode();
			}
			Hit(col.gameObject);
			// Piercing projectiles match neither branch and fly on through the monster.
			if (!piercing && bounce) {
				Bounce();
			}
			if (!piercing && !bounce) {
				DestroyProjectile();
			}
		}
		if (col.tag == "Floor") {
			if (explosiv) {
				Explode();
			}
			// Floor hits on projectiles that don't stick cause no reaction here.
			if (stuckInGround) {
				Stuck();
			}
		}
	}

	/// <summary>
	/// Each elemental helper acts only when the attached power-up has its type. It spawns that
	/// power-up's hit effect at the target, 0.5 below its origin for fire and mud, 1.15 for ice, at
	/// the origin for lightning. Then it applies the status: OnFire(4), Freeze(3), MudSplash or
	/// Shocked(1.5).
	/// </summary>
	private void FireDamage(GameObject target) {
		if (powerUpEffect && powerUpEffect.GetComponent<PowerUp>().type == PowerUp.powerUpType.FIRE) {
			Instantiate(powerUpEffect.GetComponent<PowerUp>().hitEffect, new Vector2(target.transform.position.x, target.transform.position.y + -0.5f), Quaternion.identity);
			target.GetComponent<Monster>().OnFire(4f);
		}
	}

	/// <summary>
	/// Freezes only a live, unfrozen monster. It returns whether it did, so Hit can end that hit
	/// without damage.
	/// </summary>
	private bool IceAttacks(GameObject target) {
		if (powerUpEffect && powerUpEffect.GetComponent<PowerUp>().type == PowerUp.powerUpType.ICE && !target.GetComponent<Monster>().dead && !target.GetComponent<Monster>().frozen) {
			Instantiate(powerUpEffect.GetComponent<PowerUp>().hitEffect, new Vector2(target.transform.position.x, target.transform.position.y + -1.15f), Quaternion.identity);
			target.GetComponent<Monster>().Freeze(3f);
			return true;
		}
		return false;
	}

	private void MudAttacks(GameObject target) {
		if (powerUpEffect && powerUpEffect.GetComponent<PowerUp>().type == PowerUp.powerUpType.MUD) {
			Instantiate(powerUpEffect.GetComponent<PowerUp>().hitEffect, new Vector2(target.transform.position.x, target.transform.position.y + -0.5f), Quaternion.identity);
			target.GetComponent<Monster>().MudSplash();
		}
	}

	private void LightningAttacks(GameObject target) {
		if (powerUpEffect && powerUpEffect.GetComponent<PowerUp>().type == PowerUp.powerUpType.LIGHTNING) {
			Instantiate(powerUpEffect.GetComponent<PowerUp>().hitEffect, new Vector2(target.transform.position.x, target.transform.position.y), Quaternion.identity);
			target.GetComponent<Monster>().Shocked(1.5f);
		}
	}

	private void Explode() {
		GameObject explosion = Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Explosion"), transform.position, Quaternion.identity);
		explosion.GetComponent<Explosion>().size = explosionRadius;
		Destroy(gameObject);
	}

	/// <summary>
	/// The frozen state is read before IceAttacks. A hit that just froze the monster therefore
	/// returns without damage, while an already frozen target slides instead of taking damage.
	/// Lightning comes before damage; fire and mud come after. Deflected projectiles only show the
	/// hit effect and sound. The result is true on every path.
	/// </summary>
	bool Hit(GameObject target) {
		if (!deflected) {
			bool frozen = target.GetComponent<Monster>().frozen;
			bool iceAttack = IceAttacks(target);
			LightningAttacks(target);
			if (iceAttack && !frozen) {
				return true;
			}
			if (!target.GetComponent<Monster>().frozen) {
				target.GetComponent<Monster>().Hit(damage, knockBackFactor, false, armorPiercing);
			}
			else {
				target.GetComponent<Monster>().Slide(knockBackFactor);
			}
			FireDamage(target);
			MudAttacks(target);
			// The generic hit effect shows only for plain projectiles on targets neither frozen
			// nor shocked, so elemental hits show only their own effect.
			if (!powerUpEffect && !target.GetComponent<Monster>().frozen && !target.GetComponent<Monster>().shocked) {
				Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Hit"), new Vector2(target.transform.position.x, target.transform.position.y + -0.5f), Quaternion.identity);
			}
			if (hitSounds.Count > 0) {
				AudioPlayer.audioPlayer.PlaySound(hitSounds[Random.Range(0, hitSounds.Count)], 1f);
			}
			// Comes after damage, so an armored target still takes the hit; rage below is still
			// added, as Destroy is deferred.
			if(target.GetComponent<Monster>().HasArmor() && destroyedByArmor) {
				Destroy(gameObject);
			}
			// Uses the state from before this hit, so crushing needs a monster that was already
			// frozen.
			if (frozen && crushing) {
				target.GetComponent<Monster>().Crushed();
			}
			// Each damaging hit adds rageFactor, 0.05 by default.
			LevelController.level.AddRage(rageFactor);
		}
		else {
			if (!powerUpEffect && !target.GetComponent<Monster>().frozen && !target.GetComponent<Monster>().shocked) {
				Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Hit"), new Vector2(target.transform.position.x, target.transform.position.y + -0.5f), Quaternion.identity);
				if (hitSounds.Count > 0) {
					AudioPlayer.audioPlayer.PlaySound(hitSounds[Random.Range(0, hitSounds.Count)], 1f);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Embeds the projectile. It stops it, straightens the sprite, swaps in the matching stuck
	/// sprite and disables collider and animator. It shifts it up to 0.35 sideways and removes it
	/// one second later.
	/// </summary>
	void Stuck() {
		stuck = true;
		rBody.velocity = Vector3.zero;
		CamShaker.camShaker.Shake(shakeAmount, 0.15f);
		spriteRenderer.transform.rotation = Quaternion.identity;
		rBody.isKinematic = true;
		GetComponent<Collider2D>().enabled = false;
		spriteRenderer.GetComponent<Animator>().enabled = false;
		spriteRenderer.sprite = stuckSprite[currentSprite];
		transform.position = new Vector3(transform.position.x + Random.Range(-0.35f, 0.35f), transform.position.y, transform.position.z);
		DestroyProjectile(1f);
		Instantiate(EffectLibrary.effectLibrary.GetEffectByName("DirtSplash"), new Vector2(transform.position.x, transform.position.y + 0.35f), Quaternion.Euler(0f, 0f, -90f));
		// stuckSounds needs at least one clip; Random.Range(0, 0) gives 0, which has no entry in
		// an empty list.
		AudioPlayer.audioPlayer.PlaySound(stuckSounds[Random.Range(0, stuckSounds.Count)], 1f);
	}

	void UseGravity() {
		rBody.gravityScale = 1;
	}

	/// <summary>
	/// A delay of zero or less destroys at the end of this frame; a positive one schedules it that
	/// many seconds later.
	/// </summary>
	void DestroyProjectile(float delay = 0f) {
		if (delay > 0) {
			Destroy(gameObject, delay);
		}
		else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Lets other objects remove this projectile; explosive ones still explode instead.
	/// </summary>
	public void DestroyOnHit() {
		if (explosiv) {
			Explode();
		}
		else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Runs once per projectile. It turns it 180 degrees, switches on gravity and pushes it
	/// horizontally against its current motion with bounceForce. For example, moving right (x &gt;
	/// 0) it is pushed left; otherwise, including x of 0, it is pushed right.
	/// </summary>
	public void Deflected(Transform deflectingObject) {
		if (!deflected) {
			Vector3 newRotation = transform.eulerAngles;
			float directionFactor;
			if (rBody.velocity.x > 0) {
				directionFactor = -1;
			}
			else {
				directionFactor = 1;
			}

			newRotation.z += 180;
			UseGravity();
			deflected = true;
			rBody.velocity = Vector3.zero;
			transform.rotation = Quaternion.Euler(newRotation);
			AudioPlayer.audioPlayer.PlaySound(deflectSound[Random.Range(0, deflectSound.Count)], 1f);
			rBody.AddForce(Vector3.right * directionFactor * bounceForce);
			CamShaker.camShaker.Shake(shakeAmount, 0.1f);
		}
	}
}
