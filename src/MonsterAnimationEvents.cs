/*
 * Spawns the GroundSmoke effect at this object's position, or logs a message when the library
 * lacks it.
 */
using UnityEngine;

public class MonsterAnimationEvents : MonoBehaviour
{
	public void GroundSmoke()
	{
		GameObject current = EffectLibrary.effectLibrary.GetEffectByName("GroundSmoke");
		if (current)
		{
			Instantiate(current, transform.position, Quaternion.identity);
		}
		else
		{
			Debug.Log("effect not found");
		}
	}
}
