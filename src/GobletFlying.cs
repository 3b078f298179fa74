/*
 * Runs a flying enemy that spawns carrying a crate and bobs around a random height. It lets the
 * crate fall once it is within half a unit of Herrmann in x or a weapon touches it. After the drop
 * it climbs, and Update removes it once it is above y = 10. The crate rides as a child with
 * gravity and collider off. DropBomb unparents it, and that stops any later DropBomb run from
 * acting again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GobletFlying : Monster
{
    /// <summary>
    /// Bounds for the random float height chosen by StartingYPosition.
    /// </summary>
    public float minStartYPosition;
    public float maxStartYPosition;

    /// <summary>
    /// Bobbing reaches this far above and below startingYPosition; floatSmoothing scales the Lerp
    /// step.
    /// </summary>
    public float floatingRange;
    public float floatSmoothing;

    /// <summary>
    /// Set once the crate is dropped; switches Floating from bobbing to climbing.
    /// </summary>
    private bool flyUp;

    /// <summary>
    /// +1 heads for the top bound, -1 for the bottom bound.
    /// </summary>
    private float floatDirection = 1;

    public GameObject crate;
    private GameObject currentBomb;

    protected override void Start()
    {
        base.Start();

        PickUpBomb();
    }

    /**
    * Bomb will be an child of the GobletFlying in OUR levels
    */
    private void PickUpBomb()
    {
        currentBomb = Instantiate(crate, carryPoint.position, Quaternion.identity);
        currentBomb.transform.parent = transform;
        // Gravity and collider stay off while the crate is carried, so it rides with the goblet.
        currentBomb.GetComponent<Rigidbody2D>().gravityScale = 0;
        currentBomb.GetComponent<CircleCollider2D>().enabled = false;
    }

    /**
     * Bomb will be an child of the GobletFlying in OUR levels
     */
    private IEnumerator DropBomb() 
    {
        // The parent check makes the drop happen only once, even though CheckDropBomb starts this
        // coroutine every frame the goblet is over Herrmann.
        if (currentBomb && currentBomb.transform.parent != null)
        {
            currentBomb.transform.parent = null;
            currentBomb.GetComponent<Rigidbody2D>().gravityScale = 1;
            flyUp = true;
            yield return new WaitForSeconds(0.8f);
            // The crate's collider stays off for the first 0.8 s of its fall.
            currentBomb.GetComponent<CircleCollider2D>().enabled = true;
        }
    }

    protected override void BlownAway()
    {
        //do nothing

    }

    private void Floating()
    {
        if (!flyUp)
        {
            // Lerp never quite reaches its goal, so the 0.05 margin lets the direction flip. With
            // a start of 2 and a range of 0.5, it turns down at y ≥ 2.45 and up again at y ≤ 1.55.
            transform.position = Vector3.Lerp(transform.position, new Vector2(transform.position.x, startingYPosition + floatingRange * floatDirection), Time.deltaTime * floatSmoothing);

            if (transform.position.y + 0.05f >= startingYPosition + floatingRange)
            {
                floatDirection = -1;
            }
            else if (transform.position.y - 0.05f <= startingYPosition - floatingRange)
            {
                floatDirection = 1;
            }
        }
        else
        {
            // The climb is per frame, scaled by timeScale; once flyUp is set the goblet never
            // returns to floating.
            transform.Translate(Vector2.up * movementSpeed * Time.timeScale);
        }
    }

    protected override void StartingYPosition()
    {
        // The float Random.Range includes both bounds.
        startingYPosition = Random.Range(minStartYPosition, maxStartYPosition);
        transform.position = new Vector2(transform.position.x, startingYPosition);
    }

    protected override void Escape()
    {
        // do nothing
    }

    protected override void Update()
    {
        base.Update();

        CheckDropBomb();
        Floating();

        if (flyUp)
        {
            // Above y = 10 a living goblet unregisters and destroys itself; a dead one was
            // unregistered by Die, which also removes it.
            if (transform.position.y > 10 && !dead)
            {
                LevelController.level.UnregisterMonster();
                Destroy(gameObject);
            }
        }
    }

    private void CheckDropBomb()
    {
        // Only x counts; the drop starts when the gap is strictly between -0.5 and 0.5.
        float distanceToHerrmann = Herrmann.herrmann.transform.position.x - transform.position.x;
        if(distanceToHerrmann < 0.5f && distanceToHerrmann > -0.5f)
        {
            StartCoroutine(DropBomb());
        }
    }

    protected override void Die(float knockBackFactor, bool _blownAway = false)
    {
        // The base Die is not called. Setting dead keeps the climb-out check in Update from
        // unregistering a second time.
        LevelController.level.UnregisterMonster();
        dead = true;
        StartCoroutine(DestroyMonster());
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        // Any weapon contact drops the crate; no other contact is handled, and the base trigger
        // handling does not run.
        if (col.tag == "Weapon")
        {
            StartCoroutine(DropBomb());
        }
    }
}
