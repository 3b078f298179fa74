/*
 * A monster that carries a pig. Taking a pig from the ground or from the stack marks the level as
 * touched, attaches the pig, sets the carrying animation, plays a random take sound and escapes.
 * Any hit drops the pig first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmallGobo : Monster {

	public override void TakeArmor(){
		armorHelmet.SetActive (true);
	}

	public override void TakeShield(){
	}

	//When hit, throw down the pig
	public override bool Hit(float damage, float knockBackFactor, bool blownAway = false, bool armorPiercing = false){
		// The pig is dropped before the base hit runs, so any hit releases it, whatever that hit's
		// result.
		DropPig ();
		return base.Hit (damage, knockBackFactor, blownAway, armorPiercing);
	}

	//What else happens when dropping a pig
	public override void DropPig() {
		// With no carried pig there is nothing to drop, so the call has no effect.
		if (currentPig) {
			spriteRenderer.GetComponent<Animator> ().SetBool ("carrying", false);
			currentPig.GetComponent<Pig> ().Dropped ();
			currentPig = null;
		}
	}
		
	protected override void TakePig(GameObject pig) {
		// Only a kinematic pig can be taken, and only by a monster that holds none and is not
		// blown away, dead, frozen or shocked.
		if (!currentPig && pig.GetComponent<Rigidbody2D> ().isKinematic && !blownAway && !dead &&!frozen && !shocked) {
			LevelController.level.noPigTouched = false;
			currentPig = pig;
			currentPig.GetComponent<Pig> ().PickUp (gameObject, true);
			spriteRenderer.GetComponent<Animator> ().SetBool ("carrying", true);
			currentAudioPlayer = Instantiate (audioPlayer, transform.position, Quaternion.identity);
			currentAudioPlayer.GetComponent<AudioController>().Play (takeSounds[Random.Range (0, takeSounds.Count)], 0.6f);
			Escape ();
		} 		
	}		
			
	/// <summary>
	/// A pig is removed from the stack only by a monster that is not blown away, dead, frozen or
	/// shocked.
	/// </summary>
	protected override void TakePigFromStack() {
		if (!currentPig && !blownAway && !dead && !frozen && !shocked) {
			GameObject pig = Stack.stack.TakePig ();
			if (pig) {
				LevelController.level.noPigTouched = false;
				currentPig = pig;
				currentPig.GetComponent<Pig> ().PickUp (gameObject, true);
				spriteRenderer.GetComponent<Animator> ().SetBool ("carrying", true);
				currentAudioPlayer = Instantiate (audioPlayer, transform.position, Quaternion.identity);
				currentAudioPlayer.GetComponent<AudioController>().Play (takeSounds[Random.Range (0, takeSounds.Count)], 0.6f);
				Escape ();
			} 
		}
	}

}
