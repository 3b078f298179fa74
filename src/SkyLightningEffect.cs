using UnityEngine;

/// <summary>
/// Lights the sky overlay for lightning: fully, then fading out, or partly for a given time.
/// </summary>
public class SkyLightningEffect : MonoBehaviour
{
    public static SkyLightningEffect effect;

    public SpriteRenderer overlay;
    public float fadeTime = 0.5f;
    public float smallFlashAlpha = 0.5f;
    private float smallFlashTimeLeft;

    void Singelton()
    {
        if (!effect)
        {
            effect = this;
        }
        else if (effect != this)
        {
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        Singelton();
    }

    void Update()
    {
        if (smallFlashTimeLeft > 0)
        {
            smallFlashTimeLeft -= Time.deltaTime;
            if (smallFlashTimeLeft <= 0)
            {
                SetAlpha(0);
            }
        }
        else if (overlay.color.a > 0)
        {
            // A full flash fades out over fadeTime seconds.
            SetAlpha(Mathf.Max(0, overlay.color.a - Time.deltaTime / fadeTime));
        }
    }

    public void Flash()
    {
        smallFlashTimeLeft = 0;
        SetAlpha(1);
    }

    public void FlashSmall(float time)
    {
        smallFlashTimeLeft = time;
        SetAlpha(smallFlashAlpha);
    }

    void SetAlpha(float alpha)
    {
        overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, alpha);
    }
}
