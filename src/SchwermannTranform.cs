/*
 * Wraps single actions on shared objects: flipping Herrmann's transforming flag, shaking the
 * camera, triggering the linked explosion and playing a sound.
 */
using UnityEngine;

public class SchwermannTranform : MonoBehaviour {

	public SchwermannExplosion explosion;
	public AudioClip axeplodeSound;



	public void ToggleTransforming(){
		if (Herrmann.herrmann.transforming) {
			Herrmann.herrmann.transforming = false;
		}
		else {
			Herrmann.herrmann.transforming = true;
		}
		
	}

	public void Shake(){
		CamShaker.camShaker.Shake (0.32f, 0.6f);
	}

	public void Explode(){
		explosion.Explode ();
	}

	public void AxeplodeSound(){
		AudioPlayer.audioPlayer.PlaySound (axeplodeSound);
	}

}
