/*
 * Drives one enemy that walks toward the Herrmann object, grabs pigs from the ground or the stack
 * and carries them off, and reacts to hits, armor, explosions and timed status effects. Update
 * runs a fixed sequence every frame: movement, the knockback timer, turning and escape checks, the
 * shock, fire and freeze countdowns, sliding, the blown-away fall, and the check for a level with
 * no pigs left. Hit and ExplosionHit lead into Die. Die unregisters the monster from
 * LevelController, drops any pig, awards combo-scaled points and starts a delayed destroy
 * coroutine. The flags dead, shocked, frozen, knockedBack and blownAway, together with currentPig,
 * are shared state that gate movement, pickup and animation across these methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster : MonoBehaviour
{
	protected Rigidbody2D rBody;
	public SpriteRenderer spriteRenderer;
	public GameObject shadow;
	public Transform carryPoint;
	public Transform effectPosition;
	public GameObject audioPlayer;
	public GameObject mudOverlay;

	/// <summary>
	/// Base score. Die and Crushed multiply it by the combo divided by ten, but never award less
	/// than this value.
	/// </summary>
	public int points = 1;

	public List<AudioClip> gotHitSounds;
	public List<AudioClip> dieSounds;
	public List<AudioClip> takeSounds;
	public AudioClip hitGround;

	public GameObject armorHelmet;
	public GameObject armorShield;
	public GameObject armorArmor;
	public GameObject armorHeavyShield;
	public List<Sprite> helmet;
	public List<Sprite> shield;
	public List<Sprite> heavyShield;
	public List<Sprite> armor;

	public float maxHP;
	public float movementSpeed;
	public bool turnAroundOnLevelEnd;
	public float startingYPosition;
	[SerializeField]
	protected GameObject currentPig;
	public float currentHP;

	protected bool moving;

	protected float knockbackForce;
	/// <summary>
	/// Seconds of knockback left. While knockedBack is set, Move does nothing, and Knockback ends
	/// the push when this reaches zero.
	/// </summary>
	protected float knockbackTime;
	protected bool knockedBack;
	/// <summary>
	/// Set by Die for explosion deaths. It switches OnTriggerEnter2D from pig pickup to waiting for
	/// a floor landing.
	/// </summary>
	protected bool blownAway;

	public bool dead;

	protected GameObject currentAudioPlayer;

	public bool shocked;
	public float shockTimeLeft;

	public bool onFire;
	protected float onFireTimeLeft;
	/// <summary>
	/// Seconds between burn damage ticks. onFireNextTick counts down to the next Burn.
	/// </summary>
	float onFireTickIntverval = 1.5f;
	float onFireNextTick;

	public bool frozen;
	public float frozenTimeLeft;

	bool sliding;
	float currentSlidingTime;
	float slidingSpeed;
	int slideDirection;

	//Chance for armor
	public int armorChance;
	public bool muddy;

	/// <summary>
	/// Remembers a shield that Freeze hid, so that FrozenCountdown can show it again.
	/// </summary>
	bool hasShieldBeforeFreeze;

	// Start is called before the first frame update
	protected virtual void Start()
	{
		rBody = GetComponent<Rigidbody2D>();
		// rBody must be cached before anything touches physics. The monster faces Herrmann before
		// it starts moving.
		FocusHerrmann();
		moving = true;

		currentHP = maxHP;

		StartingYPosition();

		if (LevelController.level)
		{
			LevelController.level.RegisterMonster();
		}
	}

	/// <summary>
	/// Adds two layers, each of which CheckArmor strips for one point of damage.
	/// </summary>
	public virtual void TakeArmor()
	{
		armorArmor.SetActive(true);
		armorHelmet.SetActive(true);
	}

	public virtual void TakeShield()
	{
		armorShield.SetActive(true);
	}

	public virtual void TakeHeavyShield()
	{
		armorHeavyShield.SetActive(true);
	}

	protected virtual void StartingYPosition()
	{
		transform.position = new Vector2(transform.position.x, startingYPosition);
	}

	/// <summary>
	/// Builds the target at Herrmann's x but at the monster's own y and z, so the direction is
	/// purely horizontal. For example, a monster at x 5 with Herrmann at x 0 gets (-5,0,0),
	/// normalized to a right vector of (-1,0,0), so it faces left.
	/// </summary>
	protected void FocusHerrmann()
	{
		Vector3 direction = new Vector3(Herrmann.herrmann.transform.position.x, transform.position.y, transform.position.z);
		transform.right = (direction - transform.position).normalized;
	}

	/// <summary>
	/// Turns the monster outward, away from x 0. On the right half it must face +x and on the left
	/// half -x. The flip only happens when right.x is exactly -1 or 1.
	/// </summary>
	protected virtual void Escape()
	{
		if (!dead)
		{
			if (transform.position.x >= 0)
			{
				if (transform.right.x == -1)
				{
					transform.right = new Vector2(transform.right.x * -1, transform.right.y);
				}
			}
			else
			{
				if (transform.right.x == 1)
				{
					transform.right = new Vector2(transform.right.x * -1, transform.right.y);
				}
			}
		}
	}

	// Update is called once per frame
	protected virtual void Update()
	{
		Move();
		Knockback();
		TurnAroundOnLevelEnd();

		EscapeWithPig();

		ShockCountdown();
		OnFireCountdown();
		FrozenCountdown();
		Sliding();
		BlownAway();
		GameOver();
	}

	protected virtual void GameOver()
	{
		// Once the level has no pigs left, every living monster turns outward each frame.
		if (LevelController.level.currentPigAmount <= 0)
		{
			Escape();
		}
	}

	protected virtual void BlownAway()
	{
		if (blownAway)
		{
			// When the upward arc turns into a fall, this sets the flag that OnTriggerEnter2D
			// needs before it accepts a landing on the floor.
			if (rBody.velocity.y < 0)
			{
				spriteRenderer.GetComponent<Animator>().SetBool("blownAwayFalling", true);
			}
		}
	}

	private void EscapeWithPig()
	{
		//Monster running away with pig
		if (Mathf.Abs(transform.position.x - Herrmann.herrmann.transform.position.x) > 14 && currentPig)
		{
			LevelController.level.LostPig(1);
			LevelController.level.UnregisterMonster();
			Destroy(gameObject);
		}
	}

	protected virtual void TurnAroundOnLevelEnd()
	{
		// A monster with no pig that has wandered more than 12 units away turns back toward
		// Herrmann, if turnAroundOnLevelEnd is set.
		if (Mathf.Abs(transform.position.x - Herrmann.herrmann.transform.position.x) > 12 && !currentPig && turnAroundOnLevelEnd)
		{
			FocusHerrmann();
		}
	}

	protected virtual void Move()
	{
		// A heavy shield gives 40% speed and a carried pig gives 60%. The pig check comes second,
		// so it replaces the shield factor rather than stacking with it. For example, a speed of
		// 0.1 with both gives 0.06.
		float currentMovementSpeed = movementSpeed;

		if (armorHeavyShield && armorHeavyShield.activeSelf)
		{
			currentMovementSpeed = movementSpeed * 0.4f;
		}

		if (currentPig)
		{
			currentMovementSpeed = movementSpeed * 0.6f;
		}

		if (moving && !shocked && !frozen && !knockedBack && !dead)
		{
			spriteRenderer.GetComponent<Animator>().SetBool("moving", true);
			// Moves along the facing in local space. The step is scaled by Time.timeScale instead
			// of deltaTime, so it is a fixed distance per frame that drops to zero while time is
			// paused.
			transform.Translate(Vector2.right * currentMovementSpeed * Time.timeScale);
		}
		else
		{
			spriteRenderer.GetComponent<Animator>().SetBool("moving", false);
		}
	}

	/// <summary>
	/// Each active layer soaks one point of damage, helmet first and then body armor, and spawns a
	/// flying piece for every sprite in that layer. For example, damage 1 against both layers
	/// removes only the helmet and returns 0, while damage 3 removes both and returns 1. Shields
	/// are not checked here.
	/// </summary>
	public virtual float CheckArmor(float _damage)
	{
		if (armorHelmet.activeSelf && _damage > 0)
		{
			for (int i = 0; i < helmet.Count; i++)
			{
				GameObject current;

				current = Instantiate(EffectLibrary.effectLibrary.GetEffectByName("FlyingArmorPiece"), transform.position, Quaternion.identity);
				current.GetComponent<ArmorPiece>().sprite = helmet[i];
				current.transform.right = transform.right;
			}

			armorHelmet.SetActive(false);
			_damage -= 1;
		}

		if (armorArmor.activeSelf && _damage > 0)
		{
			for (int i = 0; i < armor.Count; i++)
			{
				GameObject current;

				current = Instantiate(EffectLibrary.effectLibrary.GetEffectByName("FlyingArmorPiece"), transform.position, Quaternion.identity);
				current.GetComponent<ArmorPiece>().sprite = armor[i];
				current.transform.right = transform.right;
			}

			armorArmor.SetActive(false);
			_damage -= 1;
		}

		return _damage;
	}

	public virtual bool HasArmor()
	{
		if (armorArmor.activeSelf || armorHelmet.activeSelf || armorShield.activeSelf)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only a frozen, living monster can be crushed. It dies at once, with no knockback and no
	/// coroutine.
	/// </summary>
	public virtual void Crushed()
	{
		if (frozen && !dead)
		{
			dead = true;
			LevelController.level.UnregisterMonster();
			Instantiate(ItemLibrary.itemLibrary.GetItemByName("Coin"), transform.position, Quaternion.identity);

			// Uses integer division. A combo of 25 gives points × 2, while any combo under 10
			// gives 0, which the floor below raises back to points.
			int _points = points * (LevelController.level.currentCombo / 10);

			if (_points < points)
			{
				_points = points;
			}
			LevelController.level.AddPoints(_points);
			Instantiate(EffectLibrary.effectLibrary.GetEffectByName("IceCrushEffect"), transform.position, Quaternion.identity);
			Destroy(gameObject, 0.01f);
		}
	}

	/// <summary>
	/// Returns true for any hit on a living monster, even one that armor fully absorbed. It returns
	/// false only when the monster is already dead.
	/// </summary>
	public virtual bool Hit(float damage, float knockBackFactor, bool blownAway = false, bool armorPiercing = false)
	{
		if (!dead)
		{
			spriteRenderer.GetComponent<SpriteFlash>().Flash(0.15f);

			float currentDamage;

			if (!armorPiercing)
			{
				currentDamage = CheckArmor(damage);
			}
			else
			{
				currentDamage = damage;
			}


			if (currentDamage > 0)
			{
				currentHP -= currentDamage;

				// While shocked, HP can fall to zero or below without dying. ShockCountdown then
				// deals the finishing point.
				if (currentHP <= 0 && !shocked)
				{
					Die(knockBackFactor, blownAway);
					return true;
				}
				else
				{
					// Random.Range on integers returns 0 to 9, so this plays a sound 6 times in
					// 10.
					if (Random.Range(0, 10) <= 5)
					{
						currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
						currentAudioPlayer.GetComponent<AudioController>().Play(gotHitSounds[Random.Range(0, gotHitSounds.Count)], 0.5f);
					}


					string direction = HitDirection();

					if (!shocked && !frozen)
					{
						if (direction == "front")
						{
							spriteRenderer.GetComponent<Animator>().SetTrigger("gotHitFront");
						}
						else
						{
							spriteRenderer.GetComponent<Animator>().SetTrigger("gotHitBack");
						}
					}


					// A hit from the front pushes the monster backward, against its facing, and a
					// hit from behind pushes it forward.
					int _knockBackDirection;

					if (direction == "front")
					{
						_knockBackDirection = -1;
					}
					else
					{
						_knockBackDirection = 1;
					}

					StartKnockback(100 * knockBackFactor, 0.1f, _knockBackDirection);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns front when Herrmann is on the side the monster faces, judged from an exact right.x
	/// of 1.
	/// </summary>
	protected string HitDirection()
	{
		if (Herrmann.herrmann.transform.position.x >= transform.position.x)
		{
			if (transform.right.x == 1)
			{
				return "front";
			}
			else
			{
				return "back";
			}
		}
		else
		{
			if (transform.right.x == 1)
			{
				return "back";
			}
			else
			{
				return "front";
			}
		}
	}

	protected void Knockback()
	{
		if (knockbackTime > 0 && knockedBack)
		{
			knockbackTime -= Time.deltaTime;
		}
		else if (knockbackTime <= 0 && knockedBack)
		{
			knockbackTime = 0;
			StopKnockback();
		}
	}

	/// <summary>
	/// Stops Move until Knockback runs the timer out. StopKnockback then zeroes the velocity so the
	/// push does not carry on.
	/// </summary>
	public void StartKnockback(float force, float time, int direction = -1)
	{
		knockedBack = true;

		rBody.AddRelativeForce(transform.right * direction * force);
		knockbackTime = time;

		if (!dead && !shocked)
		{
			if (direction < 0)
			{
				spriteRenderer.GetComponent<Animator>().SetTrigger("gotHitFront");
			}
			else
			{
				spriteRenderer.GetComponent<Animator>().SetTrigger("gotHitBack");
			}
		}
	}

	/// <summary>
	/// Hands the pig back through Pig.Dropped and clears currentPig, so later checks see no carried
	/// pig.
	/// </summary>
	public virtual void DropPig()
	{
		if (currentPig)
		{
			spriteRenderer.GetComponent<Animator>().SetBool("carrying", false);
			currentPig.GetComponent<Pig>().Dropped();
			currentPig = null;
		}
	}

	/// <summary>
	/// Unregisters first and sets dead, so later Hit, Crushed and ExplosionHit calls do nothing.
	/// </summary>
	protected virtual void Die(float knockBackFactor, bool _blownAway = false)
	{
		LevelController.level.UnregisterMonster();

		dead = true;
		blownAway = _blownAway;

		DropPig();

		moving = false;

		string _hitDirection = HitDirection();

		//sound
		if (Random.Range(0, 10) <= 3)
		{
			currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
			currentAudioPlayer.GetComponent<AudioController>().Play(dieSounds[Random.Range(0, dieSounds.Count)], 0.5f);
		}

		if (!blownAway)
		{
			if (_hitDirection == "front")
			{
				spriteRenderer.GetComponent<Animator>().SetBool("die", true);
				spriteRenderer.GetComponent<Animator>().SetTrigger("dieFront");
				StartKnockback(250 * knockBackFactor, 0.7f, -1);
			}
			else
			{
				spriteRenderer.GetComponent<Animator>().SetBool("die", true);
				spriteRenderer.GetComponent<Animator>().SetTrigger("dieBack");
				StartKnockback(250 * knockBackFactor, 0.7f, 1);
			}
		}
		else
		{
			if (shadow)
			{
				shadow.SetActive(false);
			}

			// Throws the monster outward from x 0. The upward push is 100 to 410 times
			// knockBackFactor, and gravity is turned on so it arcs and later lands through
			// OnTriggerEnter2D.
			float _direction = 1;

			if (transform.position.x < 0)
			{
				_direction = -1;
			}

			rBody.gravityScale = 1;
			rBody.AddForce(new Vector2(Vector2.right.x * knockBackFactor * _direction * 100, Random.Range(1f, 4.1f) * knockBackFactor * 100));
			spriteRenderer.GetComponent<Animator>().SetTrigger("blownAway");
		}

		Instantiate(ItemLibrary.itemLibrary.GetItemByName("Coin"), transform.position, Quaternion.identity);

		int _points = points * (LevelController.level.currentCombo / 10);

		if (_points < points)
		{
			_points = points;
		}

		// With the collider off, the body takes no more triggers while it lies there.
		GetComponent<Collider2D>().enabled = false;
		LevelController.level.AddPoints(_points);
		StartCoroutine(DestroyMonster());
	}

	public void StopKnockback()
	{
		knockedBack = false;
		rBody.velocity = Vector2.zero;
	}

	/// <summary>
	/// Waits 2 s, flashes, waits 0.15 s, starts the vanish animation, then waits 1.7 s, so the
	/// object is gone about 3.85 s after death.
	/// </summary>
	protected IEnumerator DestroyMonster()
	{
		yield return new WaitForSeconds(2f);
		spriteRenderer.GetComponent<SpriteFlash>().Flash(0.15f);
		yield return new WaitForSeconds(0.15f);
		spriteRenderer.GetComponent<Animator>().SetBool("vanish", true);
		shadow.SetActive(false);
		yield return new WaitForSeconds(1.7f);
		Destroy(gameObject);
	}

	protected virtual void OnTriggerEnter2D(Collider2D col)
	{
		if (!blownAway)
		{
			switch (col.tag)
			{
				case "Pig":
					TakePig(col.gameObject);
					break;
				case "Stack":
					TakePigFromStack();
					break;
				case "Monster":
					// Shock spreads on contact. This monster is shocked for the other monster's
					// remaining time plus 0.1 s.
					if (col.GetComponent<Monster>().shocked)
					{
						Shocked(col.GetComponent<Monster>().shockTimeLeft + 0.1f);
					}
					break;
				default:
					break;
			}
		}
		else if (blownAway && spriteRenderer.GetComponent<Animator>().GetBool("blownAwayFalling"))
		{
			switch (col.tag)
			{
				case "Floor":
					Debug.Log("Hit ground");
					// Turning gravity off and zeroing velocity put the monster back on the flat
					// ground plane, and the shadow returns.
					rBody.gravityScale = 0;
					rBody.velocity = Vector3.zero;
					spriteRenderer.GetComponent<Animator>().SetBool("blownAwayFalling", false);
					shadow.SetActive(true);
					break;
				default:
					break;
			}
		}
	}

	protected virtual void TakePig(GameObject pig)
	{
		// Accepts only a kinematic pig. Pig sets that state when it lands on the floor, so a pig
		// still flying after a drop cannot be grabbed.
		if (!currentPig && pig.GetComponent<Rigidbody2D>().isKinematic && !blownAway && !dead && !frozen && !shocked)
		{
			LevelController.level.noPigTouched = false;
			currentPig = pig;
			currentPig.GetComponent<Pig>().PickUp(gameObject, false);
			spriteRenderer.GetComponent<Animator>().SetBool("carrying", true);
			currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
			currentAudioPlayer.GetComponent<AudioController>().Play(takeSounds[Random.Range(0, takeSounds.Count)], 0.6f);
			// Grabbing a pig removes the shield, and the monster then turns outward to run.
			armorShield.SetActive(false);
			Escape();
		}
	}

	protected virtual void TakePigFromStack()
	{
		if (!currentPig && !blownAway && !dead && !frozen && !shocked)
		{
			GameObject _pig;
			// A dead, blown-away, frozen or shocked monster takes no pig from the stack.
			_pig = Stack.stack.TakePig();
			if (_pig)
			{
				LevelController.level.noPigTouched = false;
				currentPig = _pig;
				currentPig.GetComponent<Pig>().PickUp(gameObject, false);
				spriteRenderer.GetComponent<Animator>().SetBool("carrying", true);
				currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
				currentAudioPlayer.GetComponent<AudioController>().Play(takeSounds[Random.Range(0, takeSounds.Count)], 0.6f);
				armorShield.SetActive(false);
				// Random.Range(1, 11) gives 1 to 10, so the monster runs outward 6 times in 10 and
				// otherwise keeps its heading.
				if (Random.Range(1, 11) <= 6)
				{
					Escape();
				}
			}
		}
	}

	/// <summary>
	/// An explosion kills a living monster outright, ignoring armor and HP, and always blows it
	/// away.
	/// </summary>
	public virtual void ExplosionHit(Explosion explosion)
	{
		if (!dead)
		{
			Die(explosion.knockBackFactor, true);
		}
	}

	//------------------------ Shock Effect ------------------------
	public void Shocked(float time)
	{
		shocked = true;
		shockTimeLeft = time;
		spriteRenderer.GetComponent<Animator>().SetBool("shocked", true);
		spriteRenderer.GetComponent<Animator>().SetTrigger("shock");

		DropPig();
	}

	private void ShockCountdown()
	{
		if (shocked && shockTimeLeft > 0)
		{
			shockTimeLeft -= Time.deltaTime;
		}
		else if (shocked && shockTimeLeft <= 0)
		{
			shocked = false;
			shockTimeLeft = 0;
			spriteRenderer.GetComponent<Animator>().SetBool("shocked", false);
			// Ending a shock deals one point of damage, which can finish a monster left at zero HP
			// by a hit during the shock; that point pierces armor.
			Hit(1, 0.2f, false, currentHP <= 0);
		}
	}

	//------------------------ OnFire Effect ------------------------
	public virtual void OnFire(float time)
	{
		onFire = true;
		onFireTimeLeft = time;

		Burn();
	}

	protected virtual void Burn()
	{
		GameObject _current = Instantiate(EffectLibrary.effectLibrary.GetEffectByName("FlameEffect"), new Vector2(effectPosition.position.x, effectPosition.position.y), Quaternion.identity);
		_current.transform.parent = transform;
		// A burn goes through the armor check, so worn armor soaks burn ticks too.
		Hit(1, 0.2f);
		onFireNextTick = onFireTickIntverval;
	}

	protected virtual void OnFireCountdown()
	{
		if (onFire && onFireTimeLeft > 0)
		{
			onFireTimeLeft -= Time.deltaTime;
			onFireNextTick -= Time.deltaTime;
			if (onFireNextTick <= 0)
			{
				Burn();
			}
		}
		else if (onFire && onFireTimeLeft <= 0)
		{
			onFire = false;
			onFireTimeLeft = 0;
		}
	}

	//------------------------ Freeze Effect ------------------------
	public virtual void Freeze(float time)
	{
		frozen = true;
		frozenTimeLeft = time;
		spriteRenderer.GetComponent<Animator>().SetTrigger("freeze");
		spriteRenderer.GetComponent<Animator>().SetBool("frozen", true);
		if (armorShield.activeSelf)
		{
			armorShield.SetActive(false);
			hasShieldBeforeFreeze = true;
		}
		DropPig();
	}

	protected virtual void FrozenCountdown()
	{
		if (frozen && frozenTimeLeft > 0)
		{
			frozenTimeLeft -= Time.deltaTime;
		}
		else if (frozen && frozenTimeLeft <= 0)
		{
			frozen = false;
			frozenTimeLeft = 0;
			if (hasShieldBeforeFreeze)
			{
				armorShield.SetActive(true);
			}
			hasShieldBeforeFreeze = false;
			spriteRenderer.GetComponent<Animator>().SetBool("frozen", false);
		}
	}

	/// <summary>
	/// Sets up a one-second slide away from the hit side, as knockback does. The speed is knockback
	/// divided by 10 per frame.
	/// </summary>
	public void Slide(float _knockBack)
	{
		if (frozen)
		{
			string _direction;
			_direction = HitDirection();

			if (_direction == "front")
			{
				slideDirection = -1;
			}
			else
			{
				slideDirection = 1;
			}
			sliding = true;
			currentSlidingTime = 1f;
			slidingSpeed = _knockBack / 10;
		}
	}

	void Sliding()
	{
		if (frozen && sliding)
		{
			// The slide is a per-frame translate that is not scaled by time.
			transform.Translate(Vector2.right * slidingSpeed * slideDirection);
			currentSlidingTime -= Time.deltaTime;
		}
		// Unfreezing also ends any slide.
		if (currentSlidingTime <= 0 || !frozen)
		{
			sliding = false;
			currentSlidingTime = 0;
		}
	}

	/// <summary>
	/// Halves movementSpeed on every call, so repeated splashes compound: 0.1 becomes 0.05 and then
	/// 0.025.
	/// </summary>
	public virtual void MudSplash()
	{
		muddy = true;
		movementSpeed *= 0.5f;
		mudOverlay.SetActive(true);
	}
}
