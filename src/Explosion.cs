/*
 * An explosion configures itself from its Size on its first frame: collider radius, knockback
 * scaling, animation trigger, smoke and camera shake. The size must therefore be set before Start
 * runs. Every collider entering its trigger is sent ExplosionHit with this component, so receivers
 * read the settings from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosion : MonoBehaviour {

    private Animator anim;
    private CircleCollider2D col;
    public GameObject audioPlayer;
    public float knockBackFactor;
    public float radiusSmall, radiusMedium, radiusLarge;
    public Size size;
    public int damageSmall, damageMedium, damageLarge;
    public float screenShakeSmall, screenShakeMedium, screenShakeLarge;
    public List<AudioClip> explosionSounds;
    public bool ignorePigStack;
    public float rageFactor;
    public bool coins;


    public enum Size
    {
        SMALL,
        MEDIUM,
        LARGE
    }

    void Start () {
        anim = GetComponent<Animator>();
        col = GetComponent<CircleCollider2D>();
        Explode();
    }
    public void SetExplosionSize(Size s)
    {
        size = s;
    }
    private void Explode()
    {
        switch (size)
        {
            case Size.SMALL:
                col.radius = radiusSmall;
                // Small scales knockback to 44% and medium to 66%, so 10 becomes 4.4 or 6.6; large
                // leaves it unchanged.
                knockBackFactor = knockBackFactor * 0.44f;
                anim.SetTrigger("small");
                Instantiate(EffectLibrary.effectLibrary.GetEffectByName("SmokeAir"), transform.position, Quaternion.identity);
                CamShaker.camShaker.Shake(screenShakeSmall, 0.1f);
                break;
            case Size.MEDIUM:
                col.radius = radiusMedium;
                knockBackFactor = knockBackFactor * 0.66f;
                // Medium reuses the "small" animation trigger and differs only in radius,
                // knockback and shake strength.
                anim.SetTrigger("small");
                Instantiate(EffectLibrary.effectLibrary.GetEffectByName("SmokeAir"), transform.position, Quaternion.identity);
                CamShaker.camShaker.Shake(screenShakeMedium, 0.2f);
                break;
            // The default branch covers LARGE and any other value stored in size.
            default:
                col.radius = radiusLarge;
                anim.SetTrigger("large");
                Instantiate(EffectLibrary.effectLibrary.GetEffectByName("SmokeAir"), transform.position, Quaternion.identity);
                CamShaker.camShaker.Shake(screenShakeLarge, 0.5f);
                break;
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
    public void PlaySound()
    {
        GameObject _audioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
        _audioPlayer.GetComponent<AudioController>().Play(explosionSounds[Random.Range(0, explosionSounds.Count)], 0.8f);
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // DontRequireReceiver lets colliders that have no ExplosionHit handler be touched without
        // an error.
        col.SendMessage("ExplosionHit", GetComponent<Explosion>(), SendMessageOptions.DontRequireReceiver);
    }
}
