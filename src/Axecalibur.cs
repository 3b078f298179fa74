/*
 * A thrown weapon that reacts to what its trigger touches. On the floor it sticks, spawns impact
 * effects and a sound, and may reset the level combo. On a monster that accepts the hit it plays a
 * sound, counts a combo and bounces, and it tells enemy projectiles to deflect. Its first floor
 * hit or successful monster hit also bursts it once, which switches colliders and sprite and
 * halves damage and knockback.
 */
using UnityEngine;

public class Axecalibur : WeaponController
{


    public BoxCollider2D normalCollider;
    public BoxCollider2D initialCollider;
    public Sprite afterBurstSprite;
    public GameObject smokeEffect;
    public Transform burstPoint;

    /// <summary>
    /// Set by the first Burst call, so the halving and the smoke happen only once.
    /// </summary>
    bool burst;


    protected override void OnTriggerEnter2D(Collider2D col)
    {
        switch (col.tag)
        {
            case "Floor":
                stuck = true;
                Burst();
                // This runs after Burst has enabled normalCollider, so the stuck axe ends with no
                // active collider.
                normalCollider.enabled = false;
                initialCollider.enabled = false;
                // Only a throw that landed without any combo hit, with resetCombo set, resets the
                // level combo.
                if (combosCounter == 0 && resetCombo)
                {
                    LevelController.level.ResetCombo();
                }



                // Nudges x by up to 0.2 either way.
                transform.position = new Vector2(transform.position.x + Random.Range(-0.2f, 0.2f), transform.position.y);
                CamShaker.camShaker.Shake(shakeAmount, 0.1f);
                Instantiate(stuckEffect, new Vector2(transform.position.x, transform.position.y + 0.35f), Quaternion.Euler(0, 0, -90));

                currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
                currentAudioPlayer.GetComponent<AudioController>().Play(stuckSounds[Random.Range(0, stuckSounds.Count)]);
                break;

            case "Monster":

                if (col.GetComponent<Monster>().Hit(damage, knockbackFactor, false, false))
                {
                    currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
                    currentAudioPlayer.GetComponent<AudioController>().Play(hitSounds[Random.Range(0, hitSounds.Count)]);
                    Instantiate(hitEffect, new Vector2(col.transform.position.x, col.transform.position.y + -0.5f), Quaternion.identity);
                    Burst();
                    ComboCounter();
                    Bounce();
                }

                break;

            case "EnemyProjectile":
                col.SendMessage("Deflect", transform.position, SendMessageOptions.DontRequireReceiver);
                break;

            default:
                break;

        }
    }


    public void Burst()
    {
        if (!burst)
        {
            burst = true;
            initialCollider.enabled = false;
            normalCollider.enabled = true;
            spriteRenderer.sprite = afterBurstSprite;
            damage /= 2;
            knockbackFactor /= 2;
            Instantiate(smokeEffect, transform.position, Quaternion.identity);
        }
    }


}
