/*
 * Tints a sprite toward flashColor and then back to white after Flash is called.
 */
using UnityEngine;

public class SpriteFlash : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	public Color flashColor;
	private Color originalColor = Color.white;
	private float fadeInCounter;
	private float fadeOutCounter;

	void Start() 
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void Flash(float time)
	{
		originalColor = Color.white;
		// Half the time fades in and half fades out: Flash(0.4f) gives 0.2 s toward the opaque
		// flash colour, then 0.2 s back.
		fadeInCounter = time / 2;
		fadeOutCounter = fadeInCounter;
	}

	void Update()
	{
		if (fadeInCounter > 0)
		{
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, new Color(flashColor.r, flashColor.g, flashColor.b, 1), 5*Time.deltaTime);
			fadeInCounter -= Time.deltaTime;
		}
		else if (fadeOutCounter > 0)
		{
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, originalColor, 5*Time.deltaTime);
			fadeOutCounter -= Time.deltaTime;
		}
		else if (spriteRenderer.color != originalColor)
		{
			// Lerp only approaches its target, so the colour is snapped to white once both
			// counters run out.
			spriteRenderer.color = originalColor;
		}
	}
}
