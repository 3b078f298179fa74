using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks how many pigs sit on the stack and keeps its sprite, animation, shadow and heart GUI in
/// step with that count.
/// </summary>
public class Stack : MonoBehaviour {

	//MonoBehaviour Component for the Stack
	public static Stack stack;

	//Theanimator and spriteRenderer of the Gameobject
	private Animator anim;
	private SpriteRenderer spriteRenderer;
	public SpriteRenderer spriteShadow;

	public Sprite shadowSmall;
	public Sprite shadowMedium;
	public Sprite shadowLarge;

	//Amount of Pigs currently on the Stack
	public int size = 0;

	//Make this to a Singelton
	void Singleton() {
		if (!stack) {
			stack = this;
		}
		else if (stack != this) {
			Destroy (gameObject);
		}
	}

	//Execute Singelton
	void Start () {
		// Registration happens in Start, not Awake, so other objects' Awake must not read the
		// static reference.
		Singleton ();
		anim = GetComponent<Animator> ();
		spriteRenderer = GetComponent<SpriteRenderer> ();

		//Make sure to set all necessary values
		UpdateStack ();
	}

	//Add an element to the stack
	public bool AddPig(){
		// Accepts pigs while size is 9 or less, so the stack holds at most 10. It returns false
		// when full.
		if (size <= 9) {
			size++;
			UpdateStack ();
			return true;
		}
		return false;
	} 

	//Remove an element from the stack
	public void RemovePig(){
		if(stack.size > 0){
			stack.size--;
			UpdateStack ();
		}
	} 

	//Actions whhen an element is bumped out of the stack
	public void BumpOut(int direction = 0){
		//Check if no direction is given (is not used)
		if (direction == 0) {
			//Randomly choose the direction the pig is goign
			if (Random.Range (1, 11) <= 5) {
				direction = -1;
			} else {
				direction = 1;
			}
		}

		//If something is on the stack, remove it and spwan a pig right next to it
		if (stack.size > 0) {
			RemovePig ();
			// The loose pig is placed 1.25 units left or right of x = 0 at y = -3.6.
			GameObject newPig = Instantiate( LevelController.level.pig, new Vector2 (1.25f * direction, -3.6f), Quaternion.identity);
			newPig.GetComponent<Pig> ().laydown = true;
			newPig.GetComponent<Pig> ().BumpedOut ();
		}
	}

	//Remove a pig and spawn it high above the screen
	public GameObject TakePig(){
		if (stack.size > 0) {
			stack.size--;
			UpdateStack ();
			// The taken pig appears at y = 50, high above the screen, with the stack's x position.
			GameObject newPig = Instantiate( LevelController.level.pig, new Vector2 (transform.position.x, 50f), Quaternion.identity);
			newPig.GetComponent<Pig> ().laydown = true;
			return newPig;
		} else {
			return null;
		}
	}

	//Main logic for updating the stack
	void UpdateStack(){
		//If the size is 0 turn off the Sprites
		if (size == 0) {
			anim.enabled = false;
			spriteRenderer.enabled = false;
			spriteShadow.enabled = false;
		} else {
			anim.enabled = true;
			spriteRenderer.enabled = true;
			spriteShadow.enabled = true;
			// The animator needs a trigger named after the count, such as "3", for every reachable
			// size from 1 to 10.
			anim.SetTrigger (size + "");
		}

		switch (size) {
		case 1:
			spriteShadow.sprite = shadowSmall;
			break;
		case 2:
			spriteShadow.sprite = shadowMedium;
			break;
		// Size 0 also falls through to the large shadow, but the shadow is hidden then.
		default:
			spriteShadow.sprite = shadowLarge;
			break;
		}
		//Refresh Heart GUI
		Herrmann.herrmann.StackSizeChanged(size);

	}
		
	public void OnMouseDown(){
	}

	//Is the stack hit by an explosion
	public void ExplosionHit(Explosion explosion) {
		if (size > 0 && !explosion.ignorePigStack) {
			//Build random Amount of Pigs
			int pigsToRelease = 0;
			// Integer ranges exclude the upper bound: SMALL releases 1 to 2 pigs, MEDIUM 1 to 3
			// and LARGE 2 to 4. Once the stack is empty, further bumps do nothing.
			switch(explosion.size){
			case Explosion.Size.SMALL:
				pigsToRelease = Random.Range(1,3);
				break;
			case Explosion.Size.MEDIUM:
				pigsToRelease = Random.Range(1, 4);
				break;
			case Explosion.Size.LARGE:
				pigsToRelease = Random.Range(2, 5);
				break;
			}
			for (int i = 0; i < pigsToRelease; i++) {
				BumpOut( 0 );
			}
		}
	}

}
