/*
 * Clicking this object closes its linked advice, fires one auto-aimed shot through the shared
 * PlayerControls and then destroys the object.
 */
using UnityEngine;

public class PlayerInteraction : MonoBehaviour {

	public enum Type{
		SHOOT_AT
	}

	public Type type;

	public Advice advice;

	void OnMouseDown(){
		switch (type) {
		case Type.SHOOT_AT:
			ShootAt ();
			break;
		}
	}

	void ShootAt(){
		advice.Close ();
		PlayerControls.playerControls.TriggerShot();
		Destroy (gameObject);
	}
}
