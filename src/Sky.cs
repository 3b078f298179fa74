/*
 * Fades the sky sprite toward dark or bright colours according to flags on BackgroundController,
 * ends brightening after a timer, and snaps back to white on reset.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
	public float brightenTimeLeft;
	public float brightenTime = 2;
	
	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		if (BackgroundController.backgroundController.darkenSky && spriteRenderer.color != BackgroundController.backgroundController.darkSky)
		{
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, BackgroundController.backgroundController.darkSky, 0.5f * Time.deltaTime);
		}

		// Brightening lasts brightenTime seconds (2 by default) from when it starts, then
		// StopBrightenSky ends it; the timer restarts only once it has run out.
		if (BackgroundController.backgroundController.brightenSky && spriteRenderer.color != BackgroundController.backgroundController.brightSky)
		{
			if(brightenTimeLeft <= 0)
			{
				brightenTimeLeft = brightenTime;
			}
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, BackgroundController.backgroundController.brightSky, 0.75f * Time.deltaTime);
			brightenTimeLeft -= Time.deltaTime;
			if (brightenTimeLeft <= 0)
			{
				BackgroundController.backgroundController.StopBrightenSky();
				brightenTimeLeft = 0;
			} 
		}

		if (BackgroundController.backgroundController.reset)
		{
			brightenTimeLeft = 0;
			ResetColor();
		}
	}

	/// <summary>
	/// Clearing the shared reset flag means the reset runs for one frame only.
	/// </summary>
	public void ResetColor()
	{
		spriteRenderer.color = new Color(1, 1, 1);
		BackgroundController.backgroundController.reset = false;
	}
}
