/*
 * Runs a ground enemy variant that picks a target on its first update and charges it from 2 to 3
 * units away whenever its cooldown allows. On reaching the target it knocks the stack or, if the
 * stack is empty, stuns Herrmann for 2 seconds. The attack cooldown runs down every frame and
 * restarts only when a charge begins, with no random roll. After the base update, Update calls
 * Attack, TryToStandUp and PeriodicallyCheckForTarget. BumpedBack throws the goblet into a physics
 * arc, which the floor contact ends by leaving it lying until TryToStandUp lets it up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GobletAlternative : Monster
{
    /// <summary>
    /// Seconds after a charge starts before StartAttack accepts another one.
    /// </summary>
    [SerializeField] private float attackCooldown = 2;
    [SerializeField] private float standUpCooldown = 1;

    private bool lying = false;
    private bool attacking = false;
    private bool waitingForTarget = true;
    /// <summary>
    /// Set by FindTarget when the stack was empty; only then does touching the player stun him for
    /// 1 second.
    /// </summary>
    private bool attackHerrmann = false;

    private float checkForEnemyCooldown = 0;
    private float currentAttackCooldown = 0;
    private float currentStandUpCooldown = 0;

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

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        // With blownAway set, only a floor contact while the animator's blownAwayFalling flag is
        // on is handled.
        if (!blownAway)
        {
            switch (col.tag)
            {
                case "Player":
                    if (attackHerrmann)
                    {
                        // GetStunned skips this during an active stun, its cooldown or the
                        // transformation.
                        Herrmann.herrmann.GetStunned(1);
                    }
                    break;
                case "Floor":
                    // Landing stops the BumpedBack flight and lays the goblet down, pausing Attack
                    // until TryToStandUp succeeds.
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
        // This runs every frame, in range or not, so a charge can start as soon as the goblet
        // enters the band.
        if (currentAttackCooldown > 0)
        {
            currentAttackCooldown -= Time.deltaTime;
        }

        if (!waitingForTarget && !lying)
        {
            if (!attacking)
            {
                // Only the x gap counts, and it must lie between 2 and 3: x = 4.5 against target x
                // = 2 gives 2.5 and starts a charge, while a gap of 1.5 does not.
                if (Mathf.Abs(Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(target.x, 0))) <= 3)
                {
                    if (Mathf.Abs(Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(target.x, 0))) >= 2)
                    {
                        StartAttack();
                    }
                }
            }
            else
            {
                float moveSpeed = movementSpeed * 3.5f;
                moving = false;
                // The charge moves 3.5 times movementSpeed per frame, scaled by timeScale and
                // multiplied by the facing sign.
                transform.Translate((target - new Vector2(transform.position.x, 0)).normalized * moveSpeed * transform.right.x * Time.timeScale);
            }

            // Coming within 0.25 in x of the target ends the charge.
            if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(target.x, 0)) <= 0.25f && attacking)
            {
                KnockStack();
            }
        }
    }

    private void StartAttack()
    {
        // Refused while charging or while the cooldown is above zero; the cooldown restarts only
        // here.
        if (!attacking && currentAttackCooldown <= 0)
        {
            FocusHerrmann();
            spriteRenderer.GetComponent<Animator>().SetTrigger("attack");
            spriteRenderer.GetComponent<Animator>().SetBool("attacking", true);
            attacking = true;
            currentAttackCooldown = attackCooldown;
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
        // calling FindTarget again.
        waitingForTarget = false;
        checkForEnemyCooldown = 3;

    }


    private void KnockStack()
    {
        attacking = false;
        spriteRenderer.GetComponent<Animator>().SetBool("attacking", false);

        int direction = 1;

        if (transform.position.x > target.x)
        {
            direction = -1;
        }
        // The stack size is read again here, so a stack emptied since FindTarget gives a 2-second
        // stun instead of a bump.
        if (Stack.stack.size > 0)
        {
            Stack.stack.BumpOut(direction);
        }
        else
        {
            Herrmann.herrmann.GetStunned(2);
        }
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
                // The timer resets before each roll. Rolls of 8 or 9 out of 1 to 9 stand the
                // goblet up: 2 chances in 9 every standUpCooldown seconds.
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

    public override bool Hit(float damage, float knockBackFactor, bool blownAway = false, bool armorPiercing = false)
    {
        if (base.Hit(damage, knockBackFactor, blownAway, armorPiercing))
        {
            // A hit the base reports as true lays the goblet down.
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
        // 249, for example (-200, 240).
        rBody.AddForce(new Vector2(transform.right.x * -1, Random.Range(1f, 1.5f)) * Random.Range(150, 250));
    }

    protected override void Die(float knockBackFactor, bool _blownAway = false)
    {
        // The shadow is hidden before the base death steps run.
        shadow.SetActive(false);
        base.Die(knockBackFactor, _blownAway);
    }
}
