/*
 * Plays a one-shot blast: Explode restores game speed, spawns an effect, a sound and an animation,
 * and starts two coroutines, one scattering brief explosions and one flashing the sky while
 * Herrmann.herrmann.schwermann holds. Monster-tagged colliders that enter the trigger are hit and
 * each drops a coin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SchwermannExplosion : MonoBehaviour
{
	public AudioClip transplosionSound;
	public float damage;
	public float knockbackFactor;
	private Animator anim;

	void Start()
	{
		anim = GetComponent<Animator>();
	}

	public void Explode()
	{
		// WaitForSeconds counts scaled time, so with a paused time scale both coroutines below
		// would stall.
		Time.timeScale = 1;
		Instantiate(EffectLibrary.effectLibrary.GetEffectByName("AxeplosionEffect"), new Vector2(transform.position.x, transform.position.y - 0.75f), Quaternion.identity);
		StartCoroutine(Explosions());
		StartCoroutine(LightningEffects());
		AudioPlayer.audioPlayer.PlaySound(transplosionSound, 1);
		anim.SetTrigger("Explode");
	}

	private IEnumerator Explosions()
	{
		// Twelve spawns 0.05 s apart, each within a 6 by 6 square around this object, take about
		// 0.6 s in all.
		int explosions = 12;
		for(int i = 0; i < explosions; i++)
		{
			yield return new WaitForSeconds(0.05f);
			GameObject currentExplosion = Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Explosion"), new Vector2(transform.position.x + Random.Range(-3f, 3f), transform.position.y + Random.Range(-3f, 3f)), Quaternion.identity);
			currentExplosion.GetComponent<Explosion>().ignorePigStack = true;
		}
	}

	private IEnumerator LightningEffects()
	{
		// The flag is checked before each cycle, and each cycle lasts 0.2 s with the flash in the
		// middle.
		while(Herrmann.herrmann.schwermann)
		{
			yield return new WaitForSeconds(0.1f);
			SkyLightningEffect.effect.Flash();
			yield return new WaitForSeconds(0.1f);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Monster")
		{
			col.GetComponent<Monster>().Hit(damage, knockbackFactor, true, false);
			Instantiate(ItemLibrary.itemLibrary.GetItemByName("Coin"), new Vector2(col.transform.position.x, col.transform.position.y), Quaternion.identity);
			Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Hit"), new Vector2(col.transform.position.x, col.transform.position.y), Quaternion.identity);
		}
	}
}
