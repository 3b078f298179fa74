/*
 * A pig walks toward Herrmann until a monster picks it up or drags it. When dropped it falls, lies
 * down, and walks back after a countdown or once the level reaches BOOSTER or COMPLETED. Walking
 * runs in FixedUpdate, while Update pins a grounded pig to the floor line and runs the countdown.
 * Touching the stack calls Stack.AddPig; on success the pig object is destroyed, and otherwise it
 * sits. Monster calls PickUp and Dropped, and it only takes a pig whose kinematic body comes from
 * a floor landing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pig : MonoBehaviour
{
	public Animator anim;
	public GameObject audioPlayer;
	Rigidbody2D rBody;
	public SpriteRenderer spriteRenderer;
	public GameObject shadow;

	public float currentWalkbackCountdown;

	/// <summary>
	/// Seconds a lying pig waits before getting up, used by LayDown and Dropped.
	/// </summary>
	float walkBackCountdown = 10;

	public List<AudioClip> pickUpSounds;
	public List<AudioClip> jumpOnStackSounds;

	public float movementSpeed;
	public bool laydown;

	public bool walking;
	public bool carried;

	bool dragged;

	GameObject currentAudioPlayer;

	private void Awake()
	{
		rBody = GetComponent<Rigidbody2D>();
	}

	// Start is called before the first frame update
	void Start()
	{
		FocusHerrmann();
		walking = true;
		if (laydown)
		{
			LayDown();
		}
	}

	void WalkbackCountdown()
	{
		if (currentWalkbackCountdown <= 0)
		{
			MoveBackToHermann();
		}
		else
		{
			currentWalkbackCountdown -= Time.deltaTime;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// A kinematic, uncarried pig is on the ground, so its y is held at the floor line.
		if (rBody.isKinematic && !carried)
		{
			transform.position = new Vector2(transform.position.x, -4.15f);
		}

		if (!walking)
		{
			// Once the level reaches BOOSTER or COMPLETED, every idle pig gets up at once.
			if (LevelController.level.status == LevelController.Status.BOOSTER || LevelController.level.status == LevelController.Status.COMPLETED)
			{
				MoveBackToHermann();
			}
		}

		if (!walking && !carried)
		{
			WalkbackCountdown();
		}
	}

	void FixedUpdate()
	{
		Walk();
	}

	void FocusHerrmann()
	{
		Vector3 direction = new Vector3(Herrmann.herrmann.transform.position.x, transform.position.y, transform.position.z);
		transform.right = (direction - transform.position).normalized;
	}

	void Walk()
	{
		if (walking && !carried)
		{
			anim.SetBool("walking", true);
			// Walks a fixed step each physics tick along its facing.
			transform.Translate(Vector2.right * movementSpeed);
		}
		else
		{
			anim.SetBool("walking", false);
		}
	}

	void Sit()
	{
		walking = false;
		anim.SetBool("sitting", true);
	}

	void LayDown()
	{
		walking = false;
		anim.SetBool("laydown", true);
		currentWalkbackCountdown = walkBackCountdown;
	}

	void MoveBackToHermann()
	{
		anim.SetBool("sitting", false);
		anim.SetBool("laydown", false);
		carried = false;
		FocusHerrmann();
		walking = true;
	}

	/// <summary>
	/// Parents the pig to the monster at its carryPoint and turns the collider off, so a held pig
	/// triggers nothing. A dragged pig keeps a sitting pose and turns toward the monster instead of
	/// showing the carried animation.
	/// </summary>
	public void PickUp(GameObject monster, bool drag = false)
	{
		dragged = drag;

		//sound
		currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
		currentAudioPlayer.GetComponent<AudioController>().Play(pickUpSounds[Random.Range(0, pickUpSounds.Count)], 0.8f);

		transform.parent = monster.transform;
		transform.position = Vector2.zero;
		transform.position = monster.GetComponent<Monster>().carryPoint.position;
		walking = false;
		carried = true;

		if (!dragged)
		{
			anim.SetBool("sitting", false);
			anim.SetTrigger("carriedTrigger");
			anim.SetBool("carried", true);
			shadow.SetActive(false);
		}
		else
		{
			anim.SetBool("sitting", true);
			anim.SetBool("laydown", false);
			anim.SetBool("carried", false);

			Vector3 direction = new Vector3(monster.transform.position.x, transform.position.y, transform.position.z);
			transform.right = (direction - transform.position).normalized;
		}

		GetComponent<BoxCollider2D>().enabled = false;
	}

	/// <summary>
	/// Unparents the pig and turns physics on so it falls. An undragged pig hops along its facing
	/// toward Herrmann with a force of (x, 0.75) × 100. Its collider comes back and a 10 s
	/// countdown starts.
	/// </summary>
	public void Dropped()
	{
		transform.parent = null;
		rBody.isKinematic = false;
		GetComponent<BoxCollider2D>().enabled = true;
		FocusHerrmann();
		if (!dragged)
		{
			rBody.velocity = Vector2.zero;
			rBody.AddForce(new Vector2(transform.right.x, 0.75f) * 100);
		}

		anim.SetBool("laydown", true);
		anim.SetBool("carried", false);
		carried = false;
		currentWalkbackCountdown = walkBackCountdown;
	}

	public void BumpedOut()
	{
		FocusHerrmann();
		rBody.isKinematic = false;
		rBody.velocity = Vector2.zero;
		// Pushes the pig away from Herrmann with a random height of 0.75 to 1.25 and a strength of
		// 150 to 249. The walk-back countdown is not reset here.
		rBody.AddForce(new Vector2(transform.right.x * -1, Random.Range(0.75f, 1.25f)) * Random.Range(150, 250));
		anim.SetBool("laydown", true);
		anim.SetBool("carried", false);
		carried = false;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		switch (col.tag)
		{
			case "Stack":

				// AddPig returning true means the pig joined the stack, so it is removed instead of
				// sitting; its collider goes off at once so that it is not added again.
				bool addedToStack = Stack.stack.AddPig();

				//sound
				currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
				currentAudioPlayer.GetComponent<AudioController>().Play(jumpOnStackSounds[Random.Range(0, jumpOnStackSounds.Count)], 1f);

				if (addedToStack)
				{
					GetComponent<BoxCollider2D>().enabled = false;
					Destroy(gameObject);
				}
				else
				{
					Sit();
				}
				break;
			case "Floor":
				// Landing stops the pig and makes it kinematic, which is the state Update pins to
				// the ground and Monster.TakePig requires.
				if (!rBody.isKinematic)
				{
					rBody.velocity = Vector2.zero;
					rBody.isKinematic = true;
				}
				break;
			default:
				break;
		}
	}

	void OnTriggerStay2D(Collider2D col)
	{
		switch (col.tag)
		{
			case "Stack":

				// Runs every physics step while overlapping the stack, so a pig beside a full stack
				// tries again, with its sound, until it gets on.
				bool addedToStack = Stack.stack.AddPig();

				//sound
				currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
				currentAudioPlayer.GetComponent<AudioController>().Play(jumpOnStackSounds[Random.Range(0, jumpOnStackSounds.Count)], 1f);

				if (addedToStack)
				{
					GetComponent<BoxCollider2D>().enabled = false;
					Destroy(gameObject);
				}
				else
				{
					Sit();
				}
				break;
			default:
				break;
		}
	}
}
