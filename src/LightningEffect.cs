/*
 * Shows one lightning sprite chosen at random on start and triggers a short sky flash of 0.15
 * through the shared sky effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningEffect : MonoBehaviour {

	private SpriteRenderer spriteRenderer;
	public List<Sprite> lightningSprites;
	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = lightningSprites[Random.Range(0, lightningSprites.Count)];
		SkyLightningEffect.effect.FlashSmall(0.15f);
	}
}
