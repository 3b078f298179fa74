/*
 * Fades a sprite's alpha to zero over about 0.1 seconds and then destroys the whole object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeAlpha : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
       SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        // The loop keeps only the last renderer in the array, so only that one is faded.
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderer = spriteRenderers[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        StartCoroutine(FadeTo(0.0f, 0.1f));
    }

    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = spriteRenderer.color.a;
        // t grows by deltaTime / aTime, so at 60 fps with aTime 0.1 each frame adds about 0.17 and
        // the fade ends after about six frames.
        for (float t = 0.0f; t<1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, Mathf.Lerp(alpha, aValue, t));
            spriteRenderer.color = newColor;
            yield return null;
        }
        Destroy(gameObject);
    }
}
