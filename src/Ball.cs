/*
 * Ball is a thrown weapon that turns around and keeps flying at movementSpeed when it hits the
 * floor or lands a hit on a monster that Hit reports as counted. It pushes enemy projectiles away
 * by sending them a Deflect message with its own position.
 */
using UnityEngine;

public class Ball : WeaponController {
    
    protected override void Bounce()
    {
        bounced = true;

      
        rBody.velocity = Vector2.zero;

        // Reflecting across the normal Vector2.right flips only the horizontal part of the
        // heading, so (0.6, -0.8) becomes (-0.6, -0.8).
        transform.right = Vector3.Reflect(transform.right, Vector2.right).normalized;
        rBody.AddRelativeForce(Vector2.right * movementSpeed);
        rBody.velocity = movementSpeed * rBody.velocity.normalized;
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        switch (col.tag)
        {
            case "Floor":
                Bounce();
                break;
            case "Monster":
                if (col.GetComponent<Monster>().Hit(damage, knockbackFactor, false, false))
                {
                    currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
                    currentAudioPlayer.GetComponent<AudioController>().Play(hitSounds[Random.Range(0, hitSounds.Count)], 1f);
                    Instantiate(hitEffect, new Vector2(col.transform.position.x, col.transform.position.y + -0.5f), Quaternion.identity);
                    ComboCounter();
                    Bounce();
                }
                break;
            case "EnemyProjectile":
                col.SendMessage("Deflect", transform.position, SendMessageOptions.DontRequireReceiver);
                break;
        }
    }
}
