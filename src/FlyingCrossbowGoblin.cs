/*
 * A flying monster hovers at a random height until it is within a random horizontal attack range
 * of the player. It then stays put and fires bolts on a fixed delay, each aimed at the player or
 * deliberately wide. Update runs the stop check before Shoot, so a stop and its first shot happen
 * in the same frame. When killed it is knocked into an arc and falls to the floor; when frozen it
 * drops at once, hurts monsters it falls through and shatters on landing.
 */
using UnityEngine;

public class FlyingCrossbowGoblin : Monster {

    public float minStartYPosition, maxStartYPosition, minAttackRange, maxAttackRange, floatingRange, floatSmoothing;
    /// <summary>
    /// A roll of 0 to 9 that is at most hitChance aims at the player, so 3 gives 40% and 9 or 10
    /// always aims at the player.
    /// </summary>
    [Range(0, 10)]
    public int hitChance;
    public float shootingDelay;
    /// <summary>
    /// floatDirection is +1 or -1 and picks the upper or lower end of the hover band; attackRange
    /// is rolled once at Start.
    /// </summary>
    private float floatDirection = 1f, attackRange, currentShootingDelay;
    private bool escaping;

    public Transform shootingPoint;
    public GameObject bolt;
    
    protected override void Start()
    {
        base.Start();
        SetAttackRange();
        currentShootingDelay = shootingDelay;
    }
    protected override void BlownAway()
    {
            
    }
    public override void TakeArmor()
    {
        armorHelmet.SetActive(true);
    }
    public override void TakeShield()
    {
     
    }
    private void Floating()
    {
        if (!dead && !shocked && !frozen)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector2(transform.position.x, startingYPosition + floatingRange * floatDirection), Time.deltaTime * floatSmoothing);

            // Lerp only approaches its goal, so the 0.05 margin is what lets the direction flip;
            // with startingYPosition 2 and floatingRange 0.5 it turns down once y reaches 2.45.
            if (transform.position.y + 0.05f >= startingYPosition + floatingRange)
            {
                floatDirection = -1;
            }
            else if (transform.position.y - 0.05f <= startingYPosition - floatingRange)
            {

                floatDirection = 1;
            }
        }
    }
    private void SetAttackRange()
    {
        attackRange = Random.Range(minAttackRange, maxAttackRange);
    }
    protected override void StartingYPosition()
    {
        startingYPosition = Random.Range(minStartYPosition, maxStartYPosition);
        transform.position = new Vector2(transform.position.x, startingYPosition);
    }

    /// <summary>
    /// Setting escaping before the base call keeps StopMoving from halting the goblin again as it
    /// passes near the player.
    /// </summary>
    protected override void Escape()
    {
        moving = true;
        escaping = true;
        base.Escape();
    }
    protected override void Update()
    {
        base.Update();
        StopMoving();
        Floating();
        Shoot();
        Falling();
        FallFrozen();
    }
    private void FallFrozen()
    {
        if (frozen)
        {
            rBody.gravityScale = 1;
            rBody.isKinematic = false;
        }
    }
    private void Falling()
    {
        if (spriteRenderer.GetComponent<Animator>().GetBool("dieFront") || spriteRenderer.GetComponent<Animator>().GetBool("dieBack"))
        {
            // Waits for the top of the death arc, then clears the tag so "Monster" tag checks stop
            // matching, and swaps to the fall animations.
            if (rBody.velocity.y < 0)
            {
                gameObject.tag = "Untagged";
                spriteRenderer.GetComponent<Animator>().SetBool("dieFront", false);
                spriteRenderer.GetComponent<Animator>().SetBool("dieBack", false);

                spriteRenderer.GetComponent<Animator>().SetBool("fallFront", true);
                spriteRenderer.GetComponent<Animator>().SetBool("fallBack", true);

            }
        }
    }
    private void StopMoving()
    {
        if (Mathf.Abs(transform.position.x - Herrmann.herrmann.transform.position.x) < attackRange && escaping ==false && moving)
        {
            moving = false;
            // Zeroing the delay lets Shoot, which runs later in this same Update, fire at once.
            currentShootingDelay = 0;
        }
    }
    private void Shoot()
    {
        if (!dead && !moving && !frozen && !shocked && currentShootingDelay <= 0)
        {
            bool hoch = false;
            if (Random.Range(0, 10) <= hitChance)
            {
                hoch = true;
            }


            Vector3 target;

            if (hoch)
            {
                target = Herrmann.herrmann.transform.position;
            }
            else
            {
                // A wide shot aims 5 units past the player on the far side and 1 unit lower; for
                // example, a player at x 3 with the goblin on its left gives x 8.
                if (this.transform.position.x < Herrmann.herrmann.transform.position.x)
                {
                    target = new Vector3(Herrmann.herrmann.transform.position.x + 5f, Herrmann.herrmann.transform.position.y - 1f, 1f);
                }
                else
                {
                    target = new Vector3(Herrmann.herrmann.transform.position.x - 5f, Herrmann.herrmann.transform.position.y - 1f, 1f);
                }
            }

            spriteRenderer.GetComponent<Animator>().SetTrigger("shoot");
            GameObject b = Instantiate(bolt, shootingPoint.position, Quaternion.identity);
            // This is set before the bolt's Start runs, which is where the bolt turns toward its
            // target.
            b.GetComponent<Bolt>().target = target;

            currentShootingDelay = shootingDelay;
        }
        else if (!moving && currentShootingDelay > 0)
        {
            currentShootingDelay -= Time.deltaTime;

        }
    }
    protected override void Die(float knockBackFactor, bool _blownAway = false)
    {
        LevelController.level.UnregisterMonster();

        dead = true; blownAway = _blownAway;

        if (currentPig)
        {
            currentPig.GetComponent<Pig>().Dropped();
            currentPig = null;
        }
        moving = false;

        string hitDir = HitDirection();


        // A roll of 0 to 9 that is at most 3 plays a death sound, so 40% of deaths are voiced.
        if (Random.Range(0, 10) <= 3)
        {
            currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
            currentAudioPlayer.GetComponent<AudioController>().Play(dieSounds[Random.Range(0, dieSounds.Count)], 0.5f);
        }

        rBody.gravityScale = 1;

        if (!blownAway)
        {
            if (hitDir == "front")
            {
                spriteRenderer.GetComponent<Animator>().SetBool("dieFront", true);
                // With knockBackFactor 1, a front hit pushes (-40, 100 to 210) and a back hit
                // pushes (40, 100 to 210).
                rBody.AddForce(new Vector2(Vector2.right.x * knockBackFactor * -1f * 40, Random.Range(1f, 2.1f) * knockBackFactor * 100));
            }
            else
            {
                spriteRenderer.GetComponent<Animator>().SetBool("dieBack", true);
                rBody.AddForce(new Vector2(Vector2.right.x * knockBackFactor * 1 * 40, Random.Range(1f, 2.1f) * knockBackFactor * 100));
            }
        }
        else
        {
            float dir = 1;
            // When blown away, the goblin is pushed farther from x = 0 on the side it is on, by
            // 100 sideways and 100 to 410 upward per unit of knockBackFactor.
            if (transform.position.x < 0)
            {
                dir *= -1;
            }
            rBody.AddForce(new Vector2(Vector2.right.x * knockBackFactor * dir * 100, Random.Range(1f, 4.1f) * knockBackFactor * 100));
            spriteRenderer.GetComponent<Animator>().SetBool("dieFront", true);
        }
        StartCoroutine(DestroyMonster());
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        if (dead)
        {
            switch (col.tag)
            {
                case "Floor":
                    // Landing while dead ends the fall: motion stops and the box collider is
                    // turned off, so it raises no further triggers.
                    rBody.gravityScale = 0;
                    rBody.velocity = Vector2.zero;
                    GetComponent<BoxCollider2D>().enabled = false;
                    spriteRenderer.GetComponent<Animator>().SetBool("fallBack", false);
                    spriteRenderer.GetComponent<Animator>().SetBool("fallFront", false);
                    Instantiate(EffectLibrary.effectLibrary.GetEffectByName("GroundSmoke"), transform.position, Quaternion.identity);
                    AudioPlayer.audioPlayer.PlaySound(hitGround, 1);
                    shadow.SetActive(true);
                    break;
            }
        }

        if (frozen)
        {
            switch (col.tag)
            {
                case "Monster":
                    // A frozen goblin falling onto another monster deals 1 damage with 0.6
                    // knockback.
                    col.GetComponent<Monster>().Hit(1, 0.6f, false, false);
                    break;

                case "Floor":
                    rBody.gravityScale = 0;
                    rBody.velocity = Vector2.zero;
                    GetComponent<BoxCollider2D>().enabled = false;

                    Instantiate(EffectLibrary.effectLibrary.GetEffectByName("GroundSmoke"), transform.position, Quaternion.identity);

                    shadow.SetActive(true);

                    Instantiate(EffectLibrary.effectLibrary.GetEffectByName("IceCrushEffect"), transform.position, Quaternion.identity);
                    LevelController.level.UnregisterMonster();
                    Destroy(gameObject);
                    break;
            }
        }

        if (!dead && !frozen && !shocked)
        {
            switch (col.tag)
            {
                case "Monster":
                    if (col.GetComponent<Monster>().shocked)
                    {
                        // Touching a shocked monster passes the shock on for that monster's
                        // remaining time plus 0.1 seconds.
                        Shocked(col.GetComponent<Monster>().shockTimeLeft + 0.1f);
                    }
                    break;
            }
        }
    }

    public override void MudSplash()
    {
        base.MudSplash();
        // Halves hitChance, rounding up: 7 becomes 4, which cuts aimed shots from 80% to 50%, and
        // 1 stays 1.
        hitChance = Mathf.CeilToInt(hitChance / 2f);
    }
}
