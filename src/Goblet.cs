/*
 * Runs a ground enemy that picks a target on its first update, waits within 3 units of it for a
 * random chance to charge, and on reaching it knocks the stack and flies back. After the base
 * update, Update drives Attack, TryToStandUp and PeriodicallyCheckForTarget, while Move handles
 * random wandering. The flags lying, attacking and waitingForTarget gate each other: no charge
 * starts while lying or before a target exists, and wandering stops while charging or lying.
 * BumpedBack hands the body to physics. The floor contact in OnTriggerEnter2D ends that flight and
 * leaves the goblet lying until TryToStandUp lets it up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Goblet : Monster
{
    /// <summary>
    /// Seconds between charge rolls in TryAttack; a roll wins only 4 times in 9, so charges come
    /// less often than this.
    /// </summary>
    [SerializeField] private float attackCooldown = 2;
    /// <summary>
    /// Seconds between stand-up rolls while lying.
    /// </summary>
    [SerializeField] private float standUpCooldown = 1;

    private bool lying = false;
    private bool attacking = false;
    private bool waitingForTarget = true;
    /// <summary>
    /// Set by FindTarget when the stack was empty; only then does touching the player stun him.
    /// </summary>
    private bool attackHerrmann = false;

    private float checkForEnemyCooldown = 0;
    private float currentAttackCooldown = 0;
    private float currentStandUpCooldown = 0;
    /// <summary>
    /// Seconds left before Move toggles walking and may turn the goblet around.
    /// </summary>
    private float currentMovementChangeCooldown = 0;

    /// <summary>
    /// Written by FindTarget; Attack and KnockStack compare only its x with the goblet's x.
    /// </summary>
    private Vector2 target;

    [Header("GobletSpecific:")]
    public GameObject autoAimCollider;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        Attack();
        TryToStandUp();
        // waitingForTarget starts true, so the first update chooses a target through FindTarget.
        PeriodicallyCheckForTarget();
    }

    /// <summary>
    /// Contacts are handled by tag; with blownAway set, only a floor contact counts, and only while
    /// the animator's blownAwayFalling flag is on.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D col)
    {
        if (!blownAway)
        {
            switch (col.tag)
            {
                case "Player":
                    if (attackHerrmann)
                    {
                        // Herrmann.GetStunned skips this while he is already stunned, on stun
                        // cooldown or transformed.
                        Herrmann.herrmann.GetStunned(1);
                    }
                    break;
                case "Floor":
                    // Landing ends the BumpedBack flight: gravity and velocity are zeroed and the
                    // goblet lies down, so Attack and Move pause until TryToStandUp succeeds.
                    rBody.gravityScale = 0;
                    rBody.velocity = Vector3.zero;
                    lying = true;
                    spriteRenderer.GetComponent<Animator>().SetBool("lying", true);
                    EffectLibrary.effectLibrary.GetEffectByName("GroundSmoke");
                    AudioPlayer.audioPlayer.PlaySound(hitGround, 1);

                    shadow.SetActive(true);
                    autoAimCollider.SetActive(true);
                    break;
                case "Monster":
                    Monster _monster = col.GetComponent<Monster>();

                    if (_monster.shocked)
                    {
                        // A shock spreads on contact and lasts 0.1 s longer than the touching
                        // monster's remaining time.
                        Shocked(_monster.shockTimeLeft + 0.1f);
                    }
                    break;
            }
        }
        else if (blownAway && spriteRenderer.GetComponent<Animator>().GetBool("blownAwayFalling"))
        {
            switch (col.tag)
            {
                case "Floor":
                    rBody.gravityScale = 0;
                    rBody.velocity = Vector3.zero;
                    spriteRenderer.GetComponent<Animator>().SetBool("blownAwayFalling", false);
                    shadow.SetActive(true);
                    break;
            }
        }
    }

    private void Attack()
    {
        // Nothing happens before a target exists or while lying.
        if (!waitingForTarget && !lying)
        {
            if (!attacking)
            {
                // Only x distance counts: at x = 5 with target x = 2.5 the gap is 2.5, within 3,
                // so TryAttack gets its chance.
                if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(target.x, 0)) <= 3)
                {
                    TryAttack();
                }
            }
            else
            {
                float moveSpeed = movementSpeed * 3.5f;
                moving = false;
                // The charge moves 3.5 times movementSpeed per frame, scaled by timeScale, along
                // the direction to the target multiplied by the facing sign transform.right.x.
                transform.Translate((target - new Vector2(transform.position.x, 0)).normalized * moveSpeed * transform.right.x * Time.timeScale);
            }

            // Coming within 0.25 in x of the target ends the charge.
            if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(target.x, 0)) <= 0.25f && attacking)
            {
                KnockStack();
            }
        }
    }

    private void TryAttack()
    {
        if (!attacking)
        {
            // The cooldown only runs down in frames where the goblet is idle within 3 units,
            // because Attack calls this method only then.
            if (currentAttackCooldown > 0)
            {
                currentAttackCooldown -= Time.deltaTime;
            }
            else
            {
                // Random.Range with ints excludes 10, so the roll is 1 to 9 and 6 to 9 wins: 4
                // chances in 9. The cooldown restarts whether the roll wins or not.
                if (Random.Range(1, 10) > 5)
                {
                    FocusHerrmann();
                    Debug.Log("Attack Direction x: " + transform.right.x + " Position x: " + transform.position.x + " Target x: " + target.x);
                    spriteRenderer.GetComponent<Animator>().SetTrigger("attack");
                    spriteRenderer.GetComponent<Animator>().SetBool("attacking", true);
                    attacking = true;
                }
                currentAttackCooldown = attackCooldown;
            }
        }
    }

    private void PeriodicallyCheckForTarget()
    {
        if (waitingForTarget)
        {
            if (checkForEnemyCooldown > 0)
            {
                checkForEnemyCooldown -= Time.deltaTime;
            }
            else
            {
                FindTarget();
            }
        }
    }

    private void FindTarget()
    {
        target = new Vector2(Stack.stack.transform.position.x, 0); //auf die position des stacks als ziel einstellen
        attackHerrmann = false;
        if (Stack.stack.size == 0)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            target = player.transform.position; //wenn der stack 0 ist, ziel auf herrmann einstellen
            attackHerrmann = true;

        }
        // Clearing waitingForTarget lets Attack act and stops PeriodicallyCheckForTarget from
        // calling here again.
        waitingForTarget = false;
        checkForEnemyCooldown = 3;

    }


    /// <summary>
    /// Ends the charge, pushes the stack away from the goblet's side and throws the goblet back.
    /// Example: a goblet at x = 3 with target x = 2 gives direction -1.
    /// </summary>
    private void KnockStack()
    {
        attacking = false;
        spriteRenderer.GetComponent<Animator>().SetBool("attacking", false);

        int direction = 1;

        if (transform.position.x > target.x)
        {
            direction = -1;
        }

        Stack.stack.BumpOut(direction);
        BumpedBack();
    }

    private void TryToStandUp()
    {
        if (lying)
        {
            if (currentStandUpCooldown > 0)
            {
                currentStandUpCooldown -= Time.deltaTime;
            }
            else
            {
                // The timer resets before the roll, so a failed roll waits standUpCooldown again,
                // and after a success the next landing waits a full period first. Rolls of 8 or 9
                // out of 1 to 9 stand up: 2 chances in 9.
                currentStandUpCooldown = standUpCooldown;
                if (Random.Range(1, 10) >= 8)
                {
                    lying = false;
                    spriteRenderer.GetComponent<Animator>().SetBool("lying", false);
                    moving = true;
                }
            }
        }
    }

    protected override void Move()
    {
        // Wandering happens only when no blocking state is set; otherwise the goblet stops and
        // clears the moving animation.
        if (!attacking && !lying && !shocked && !frozen && !knockedBack && !dead)
        {

            if (currentMovementChangeCooldown > 0)
            {
                currentMovementChangeCooldown -= Time.deltaTime;
            }
            else
            {
                // When the timer runs out, walking flips on or off and the next switch comes after
                // 1 to 4 whole seconds, since int Random.Range excludes 5. Four times in 9 the
                // goblet also turns around.
                moving = !moving;
                currentMovementChangeCooldown = Random.Range(1, 5);

                //Choose Randomly if to go left or right
                if (Random.Range(1, 10) > 5)
                {
                    transform.right = -transform.right;
                }
            }

            if (moving)
            {
                float moveSpeed = movementSpeed;
                spriteRenderer.GetComponent<Animator>().SetBool("moving", true);
                // Translate works in local space by default, so the walk follows the current
                // facing.
                transform.Translate(Vector2.right * moveSpeed * Time.timeScale);
            }
            else
            {
                spriteRenderer.GetComponent<Animator>().SetBool("moving", false);
            }
        }
        else
        {
            moving = false;
            spriteRenderer.GetComponent<Animator>().SetBool("moving", false);
        }
    }

    public override bool Hit(float damage, float knockBackFactor, bool blownAway = false, bool armorPiercing = false)
    {
        if (base.Hit(damage, knockBackFactor, blownAway, armorPiercing))
        {
            // When the base hit reports true, the goblet lies down, which pauses Attack and Move
            // until it stands again.
            lying = true;
            spriteRenderer.GetComponent<Animator>().SetBool("lying", true);
            return true;
        }
        else return false;
    }

    public void BumpedBack()
    {
        FocusHerrmann();
        autoAimCollider.SetActive(false);
        spriteRenderer.GetComponent<Animator>().SetBool("bumped", true);

        shadow.SetActive(false);
        rBody.isKinematic = false;
        rBody.gravityScale = 1;
        rBody.velocity = Vector2.zero;
        // Force x is minus the current facing sign and y is 1 to 1.5, times an int from 150 to
        // 249. Facing right with y 1.2 and 200 gives (-200, 240).
        rBody.AddForce(new Vector2(transform.right.x * -1, Random.Range(1f, 1.5f)) * Random.Range(150, 250));
    }
}
