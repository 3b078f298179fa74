/*
 * A flying Monster that hunts pigs. It targets the horizontally nearest free pig, or else the
 * stack, dives once within 3 units of it horizontally, and then climbs back to its pre-dive
 * height. Touching a free pig or the stack picks up a pig, which stops further dives. Rising
 * empty-handed puts it into waiting, and while waiting it searches again every 3 seconds. When
 * frozen it drops under gravity, hits monsters below it and shatters on the floor. Its BlownAway,
 * TakeArmor and TakeShield overrides do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gargoyle : Monster
{
    public float minStartYPosition;
    public float maxStartYPosition;
    public float floatingRange;
    public float floatSmoothing;
    public bool diving;
    public bool rising;
    public bool waitingForTarget;

    /// <summary>
    /// Counts down only while waitingForTarget; FindTarget resets it to 3 seconds.
    /// </summary>
    float checkForEnemyCooldown;

    float heightBeforeDive;

    /// <summary>
    /// FindTarget stores a copy of the position, so the target does not follow the pig or the stack
    /// when they move later.
    /// </summary>
    Vector2 target;

    float floatDirection = 1;
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        FindTarget();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        Dive();
        Floating();
        FallFrozen();
        PeriodicallyCheckForTarget();

        
    }


    /// <summary>
    /// These empty overrides make the calls do nothing for a gargoyle.
    /// </summary>
    protected override void BlownAway()
    {
        
    }

    public override void TakeArmor()
    {
        
    }

    public override void TakeShield()
    {
        
    }

    void PeriodicallyCheckForTarget()
    {
        if (waitingForTarget)
        {
            // The cooldown is not decremented while hunting, so after an empty-handed rise it
            // still holds the 3 set by the last FindTarget, and the next search comes about 3
            // seconds later.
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
    

    void Dive()
    {
        if (!waitingForTarget)
        {
            if (!diving && !rising && !currentPig)
            {
                // Only the x gap counts here: at x = 5 with the target at x = 3 the gap is 2,
                // which is within 3, so the dive begins whatever the heights.
                if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(target.x, 0)) <= 3)
                {
                    spriteRenderer.GetComponent<Animator>().SetBool("diving", true);
                    diving = true;

                    heightBeforeDive = transform.position.y;
                }
            }
            else if (diving && !rising)
            {
                // Dive speed is 2.5 times movementSpeed, applied per frame and scaled by timeScale
                // rather than deltaTime.
                float speedMod = movementSpeed * 2.5f;
                moving = false;
                float posMod = 1;
                // posMod makes the x component the absolute horizontal gap, so the local-space
                // Translate moves along the gargoyle's right axis while y closes on the target.
                // From (5, 4) toward (2, 0) the direction is (0.6, -0.8).
                if (transform.position.x > target.x)
                {
                    posMod = -1;
                }
                transform.Translate(new Vector2((target.x - transform.position.x) * posMod, target.y - transform.position.y).normalized * speedMod * Time.timeScale);
            }


            // Coming within 0.25 units of the target ends the dive and starts the climb; this
            // check runs in every dive state.
            if (Vector2.Distance(transform.position, target) <= 0.25f)
            {
                moving = true;
                diving = false;
                rising = true;
                spriteRenderer.GetComponent<Animator>().SetBool("diving", false);
            }

            if (rising)
            {
                if (transform.position.y < heightBeforeDive)
                {
                    // Climbs at 4 units per second, so a gargoyle 2 units below the recorded
                    // height needs about 0.5 seconds.
                    transform.position = new Vector2(transform.position.x, transform.position.y + (4 * Time.deltaTime));
                }
                else
                {
                    if (!currentPig)
                    {
                        waitingForTarget = true;
                    }
                    
                    rising = false;
                }
            }
        }
        
    }

    void FindTarget()
    {
        // The stack is the default target, and its horizontal distance is the bar that a free pig
        // must beat.
        float currentMinDistance = Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(Stack.stack.transform.position.x, 0));
        target =  Stack.stack.transform.position;

        GameObject[] pigs;
        pigs = GameObject.FindGameObjectsWithTag("Pig");

        if (pigs.Length > 0)
        {
            // Pigs with a parent are skipped. From x = 0 with the stack at x = 6, a free pig at x
            // = -2 (gap 2) becomes the target.
            for (int i = 0; i < pigs.Length; i++)
            {
                //Distance
                if (Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(pigs[i].transform.position.x, 0)) < currentMinDistance && 
                    pigs[i].transform.parent == null) //ensure its not a pig connected to the stack
                {
                    currentMinDistance = Vector2.Distance(new Vector2(transform.position.x, 0), new Vector2(pigs[i].transform.position.x, 0));
                    target = pigs[i].transform.position;
                    waitingForTarget = false;
                }


            }
        }
        
        //if there are no pig or stack
        if (pigs.Length == 0 && Stack.stack.size == 0)
        {
            // Waiting depends only on whether any Pig-tagged object exists or the stack has pigs;
            // if pigs exist but all have parents, the stack stays the target.
            waitingForTarget = true;
        }
        else
        {
            waitingForTarget = false;
        }

        checkForEnemyCooldown = 3;
    }

    void FocusTarget()
    {
        Vector3 targetPos = new Vector3(target.x,
                                               transform.position.y,
                                               transform.position.z);
        transform.right = (targetPos - transform.position).normalized;
    }

    protected override void StartingYPosition()
    {
        startingYPosition = Random.Range(minStartYPosition, maxStartYPosition);
        transform.position = new Vector2(transform.position.x, startingYPosition);
    }

    void Floating()
    {
        //Gargoyle is Flying
        if(!dead && !shocked && !frozen && !diving && !rising)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector2(transform.position.x, startingYPosition + (floatingRange * floatDirection)), Time.deltaTime * floatSmoothing);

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

    void FallFrozen()
    {
        if (frozen)
        {
            // This runs every frame while frozen, so a frozen gargoyle falls under gravity until
            // its trigger meets the Floor.
            rBody.gravityScale = 1;
            rBody.isKinematic = false;
        }
    }

    protected override void Die(float knockBackFactor, bool _blownAway = false)
    {
        // The object stays for 0.5 seconds for the death animation, but it is already unregistered
        // and marked dead.
        LevelController.level.UnregisterMonster();

        dead = true;
        blownAway = _blownAway;

        if (currentPig)
        {
            currentPig.GetComponent<Pig>().Dropped();
            currentPig = null;
        }

        moving = false;


        // Random.Range with ints excludes 10, so values 0 to 3 out of 0 to 9 give a 40% chance of
        // a death cry.
        if (Random.Range(0, 10) <= 3)
        {
            currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
            currentAudioPlayer.GetComponent<AudioController>().Play(dieSounds[Random.Range(0, dieSounds.Count)], 0.5f);
        }

        rBody.gravityScale = 1;
            
        
        spriteRenderer.GetComponent<Animator>().SetTrigger("die");
        Destroy(gameObject, 0.5f);
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
        //were using one collider for all stats
        //so thats why frozen is here
        if (frozen)
        {
            // A frozen gargoyle acts as falling ice: monsters it lands on take 1 damage with 0.6
            // knockback, and on the Floor it shatters and is removed.
            switch (col.tag)
            {
                case "Monster":
                    col.GetComponent<Monster>().Hit(1, 0.6f, false, false);
                    break;

                case "Floor":
                    rBody.gravityScale = 0;
                    rBody.velocity = Vector3.zero;
                    GetComponent<BoxCollider2D>().enabled = false;
                    Instantiate(EffectLibrary.effectLibrary.GetEffectByName("GroundSmoke"), transform.position, Quaternion.identity);
                    shadow.SetActive(true);
                    Instantiate(EffectLibrary.effectLibrary.GetEffectByName("IceCrushEffect"), transform.position, Quaternion.identity);
                    // It is unregistered here directly because this path destroys the object
                    // without calling Die.
                    LevelController.level.UnregisterMonster();
                    Destroy(gameObject);
                    break;
                default:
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
                case "Pig":
                    TakePig(col.gameObject);
                    break;
                case "Stack":
                    TakePigFromStack();
                    break;
                default:
                    break;
            }
        }
    }

    protected override void TakePig(GameObject pig)
    {
        // Only a kinematic pig is taken, and only when the gargoyle carries nothing and is not
        // blown away, dead, frozen or shocked.
        if (!currentPig && pig.GetComponent<Rigidbody2D>().isKinematic && !blownAway && !dead && !frozen && !shocked)
        {
            LevelController.level.noPigTouched = false;
            currentPig = pig;
            currentPig.GetComponent<Pig>().PickUp(gameObject, false);
            spriteRenderer.GetComponent<Animator>().SetBool("carrying", true);
            currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
            currentAudioPlayer.GetComponent<AudioController>().Play(takeSounds[Random.Range(0, takeSounds.Count)], 0.6f);
        }
    }

    protected override void TakePigFromStack()
    {
        if (!currentPig)
        {
            GameObject pig = Stack.stack.TakePig();
            if (pig && !blownAway && !dead && !frozen && !shocked)
            {
                LevelController.level.noPigTouched = false;
                currentPig = pig;
                currentPig.GetComponent<Pig>().PickUp(gameObject, false);
                spriteRenderer.GetComponent<Animator>().SetBool("carrying", true);
                currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
                currentAudioPlayer.GetComponent<AudioController>().Play(takeSounds[Random.Range(0, takeSounds.Count)], 0.6f);

            }
        }
    }
}
