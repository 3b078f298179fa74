/*
 * Forwards an animation event by name to the parent's components through SendMessage.
 */
using UnityEngine;

public class ParentAnimationEvent : MonoBehaviour {

	public void CallParentAnimationEvent(string functionName) {
		transform.parent.SendMessage(functionName);
	}
}
