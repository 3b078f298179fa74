/*
 * A bolt flies straight at constant speed toward the target it was given before its first frame.
 * On contact it stuns the player, damages a monster, or is deflected by a weapon or by a player
 * whose schwermann flag is set. A deflected bolt loses its drive, falls under gravity and spins. A
 * bolt destroys itself once no camera renders its sprite, and objects on its ignore list pass
 * through it without effect.
 */
using System.Collections.Generic;
using UnityEngine;


public class Bolt : MonoBehaviour {

    private Rigidbody2D rBody;
    public GameObject sprite;
    public List<AudioClip> hitSounds, hitSoundsPlayer, hitSoundStuck, deflectSound;
    public Vector3 target;
    private List<GameObject> ignoreOnCollision = new List<GameObject>();
    public float movementSpeed, damage = 1f, knockBackFactor = 1f, rotationSpeed = 1f, stunTime = 0.5f;
    private bool stuck, deflected;

    void Start () {
        rBody = GetComponent<Rigidbody2D>();
        RotateToTarget();
    }

    /// <summary>
    /// Returns false and adds nothing when the object is already listed, so the list never holds
    /// duplicates.
    /// </summary>
    public bool AddIgnoreOnCollision(GameObject go)
    {
        for (int i = 0; i < ignoreOnCollision.Count; i++)
        {
            if (ignoreOnCollision[i] == go)
            {
                return false;
            }
        }

        ignoreOnCollision.Add(go);
        return true;
    }

    private bool FindIgnoreOnCollisionGO(GameObject go)
    {
        for (int i = 0; i < ignoreOnCollision.Count; i++)
        {
            if (ignoreOnCollision[i] == go)
            {
                return true;
            }
        }
        return false;
    }

    private void RotateToTarget()
    {
        // Runs only from Start, so target must be assigned right after instantiation; changing
        // target later does not re-aim the bolt.
        transform.right = (target - transform.position).normalized;
    }

    private void FixedUpdate()
    {
        if (!stuck && !deflected)
        {
            rBody.AddRelativeForce(Vector2.right * movementSpeed);
            // Rescaling the velocity to movementSpeed after the push keeps the speed constant
            // instead of letting the force build it up.
            rBody.velocity = movementSpeed * rBody.velocity.normalized;
        }

         

        if (deflected)
        {
            sprite.transform.Rotate(Vector3.right * rotationSpeed * Time.deltaTime);
        }

        if (!sprite.GetComponent<SpriteRenderer>().isVisible)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Once stuck or deflected the bolt ignores all triggers, so a falling deflected bolt
        // cannot hit anyone.
        if (!deflected && !stuck && !FindIgnoreOnCollisionGO(col.gameObject)) {
            switch (col.tag)
            {
                case "Player":
                    if (hitSoundsPlayer.Count > 0)
                    {
                        AudioPlayer.audioPlayer.PlaySound(hitSoundsPlayer[Random.Range(0, hitSoundsPlayer.Count)], 1);
                    }
                    StunHerrmann();
                    break;
                case "Weapon":
                    if (!deflected && !stuck)
                    {
                        Deflect(col.transform.position);
                    }
                    break;
                case "Monster":
                    if (hitSounds.Count > 0)
                    {
                        AudioPlayer.audioPlayer.PlaySound(hitSounds[Random.Range(0, hitSounds.Count)], 1);
                    }
                    DealDamage(col.gameObject.GetComponent<Monster>());
                    break;
            }
        }
       
    }

    public void Deflect(Vector3 position)
    {
        if (!stuck && !deflected)
        {
            if (deflectSound.Count > 0)
            {
                AudioPlayer.audioPlayer.PlaySound(deflectSound[Random.Range(0, deflectSound.Count)], 1);
            }
            deflected = true;
            // Gravity is switched on and the velocity cleared so the push below alone sets the
            // arc; that push is not normalized, so a deflector 0.5 units away gives a force of 75
            // and one 2 units away gives 300.
            rBody.gravityScale = 1f;
            rBody.velocity = Vector2.zero;

            // The push points away from the deflector.
            rBody.AddForce((transform.position - position) * 150f);
            sprite.GetComponent<Animator>().SetBool("rotate", true);
        }
    }

    private void DealDamage(Monster target)
    {
        target.Hit(damage, knockBackFactor, false, false);
        Destroy(gameObject);
    }

    private void StunHerrmann()
    {
        // With schwermann set the bolt bounces off instead of stunning, using the player's
        // position as the deflector.
        if(!Herrmann.herrmann.schwermann)
        {
            Herrmann.herrmann.GetStunned(stunTime);
            Destroy(gameObject);
        } else
        {
            Deflect(Herrmann.herrmann.transform.position);
        }

    }
}
