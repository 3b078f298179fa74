/*
 * A knife that flies at a fixed target point and either stuns Herrmann on contact or is deflected.
 * Start turns it toward target. Until it is deflected, FixedUpdate pushes it forward and holds its
 * speed at movementSpeed. After deflection it falls under gravity while its sprite spins. It is
 * destroyed once its sprite is not visible to any camera. Objects added through
 * AddIgnoreOnCollision are skipped by the trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThrowingKnife : MonoBehaviour
{
    private Rigidbody2D rBody;

    public GameObject sprite;

    public List<AudioClip> hitSoundsPlayer;
    public List<AudioClip> deflectSound;

    private List<GameObject> ignoreOnCollision = new List<GameObject>();

    public Vector3 target;
    public float movementSpeed;
    public float rotationSpeed = 1f;
    public float stunTime = 0.5f;

    private bool deflected;

    private void Start()
    {
        rBody = GetComponent<Rigidbody2D>();

        RotateToTarget();
    }

    public bool AddIgnoreOnCollision(GameObject go)
    {
        // Returns false if the object is already in the list, and true after adding it.
        for (var i = 0; i < ignoreOnCollision.Count; i++)
            if (ignoreOnCollision[i] == go)
                return false;

        ignoreOnCollision.Add(go);
        return true;
    }

    private bool FindIgnoreOnCollisionGO(GameObject go)
    {
        for (var i = 0; i < ignoreOnCollision.Count; i++)
            if (ignoreOnCollision[i] == go)
                return true;
        return false;
    }

    private void RotateToTarget()
    {
        // The spawner sets target right after Instantiate, which is before Start runs, so this
        // rotation uses the real target.
        transform.right = (target - transform.position).normalized;
    }

    private void FixedUpdate()
    {
        if (!deflected)
        {
            rBody.AddRelativeForce(Vector2.right * movementSpeed);
            // The relative force keeps the knife moving along its own facing, and the speed is
            // clamped to movementSpeed.
            rBody.velocity = movementSpeed * rBody.velocity.normalized;
        }

        if (deflected)
            sprite.transform.Rotate(Vector3.right * rotationSpeed * Time.deltaTime);

        // isVisible is false when no camera renders the sprite, so a knife that leaves the screen
        // is removed.
        if (!sprite.GetComponent<SpriteRenderer>().isVisible)
            Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // A deflected knife can no longer stun anyone, and only objects tagged Player react.
        if (!deflected && !FindIgnoreOnCollisionGO(col.gameObject))
            switch (col.tag)
            {
                case "Player":
                    if (hitSoundsPlayer.Count > 0)
                        AudioPlayer.audioPlayer.PlaySound(hitSoundsPlayer[Random.Range(0, hitSoundsPlayer.Count)]);
                    StunHerrmann();
                    break;
            }
    }

    public void Deflect(Vector3 position)
    {
        if (!deflected)
        {
            if (deflectSound.Count > 0)
                AudioPlayer.audioPlayer.PlaySound(deflectSound[Random.Range(0, deflectSound.Count)]);
            deflected = true;
            rBody.gravityScale = 1f;
            rBody.velocity = Vector3.zero;
            // The push points away from the given position and grows with distance. For example, 2
            // units apart gives a force of 300.
            rBody.AddForce((transform.position - position) * 150f);
            sprite.GetComponent<Animator>().SetBool("rotate", true);
        }
    }

    private void StunHerrmann()
    {
        // With schwermann set, the knife bounces off Herrmann instead of stunning him and is not
        // destroyed.
        if (!Herrmann.herrmann.schwermann)
        {
            Herrmann.herrmann.GetStunned(stunTime);
            Destroy(gameObject);
        }
        else
        {
            Deflect(Herrmann.herrmann.transform.position);
        }
    }
}
