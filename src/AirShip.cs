/*
 * Flying boss monster that crosses the level horizontally while bobbing up and down. It fires
 * crossbow bolts at Herrmann, launches monster crates in two flanking zones and pauses over the
 * centre to fire three bombs. Update runs movement, floating, turn-around, shooting, crate and
 * hold checks every frame and keeps its boss music playing. When its hit points run out it starts
 * crashing, which stops its attacks and sinks it amid explosions; touching the floor then runs the
 * death sequence, which unregisters it and restores the normal music. The crashing, hold and
 * alreadyStopped flags are shared across these methods and gate one another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AirShip : Monster
{
    public float floatingRange;
    public float floatSmoothing;
    private bool crashing;

    public Transform shootingPointCrossbow;
    public GameObject bolt;
    public GameObject crossbowGobo;
    public float shootingDelay;
    [Range(0,10)]
    public int hitChance;
    private float currentShootingDelay;

    public Transform shootingPointCanon;
    public GameObject bomb;
    public GameObject canonGobo;
    public float bombShootingDelay;


    public GameObject monsterCrate;
    public float monsterCrateDelay;
    private float currentMonsterCrateDelay;

    private bool hold;
    private bool alreadyStopped;
    /// <summary>
    /// Sign of the current float target: 1 aims above the starting height, -1 below it.
    /// </summary>
    private float floatDirection = 1;

    public AudioClip music;

    // Start is called before the first frame update
    protected override void Start()
    {
        this.rBody = GetComponent<Rigidbody2D>();
        this.moving = true;
        this.currentHP = this.maxHP;
        this.turnAroundOnLevelEnd = true;
        this.currentShootingDelay = this.shootingDelay;

        MusicController.musicController.PlayMusic(music, 0.5f);

        StartingYPosition();
        FocusHerrmann();

        if (LevelController.level)
        {
            LevelController.level.RegisterMonster();
        }

    }

    // Update is called once per frame
    protected override void Update()
    {
        Move();
        Floating();
        TurnAroundOnLevelEnd();
        Shoot();
        FireMonsterCrate();
        Hold();

        // Restarts the boss music whenever another clip has taken over, except while crashing or
        // while Herrmann.herrmann.schwermann is set.
        if (!crashing && MusicController.musicController.audioSrc.clip != music && !Herrmann.herrmann.schwermann)
        {
            MusicController.musicController.PlayMusic(music, 0.5f);
        }

        Crashing();      
    }

    void FireMonsterCrate()
    {
        // Crates are launched only while the ship is between 3 and 10 units from the centre on
        // either side, with both ends excluded.
        if ((this.transform.position.x > -10 && this.transform.position.x < -3) || (this.transform.position.x > 3 && this.transform.position.x < 10))
        {
            if (!crashing && !hold && currentMonsterCrateDelay <= 0)
            {
                this.canonGobo.GetComponent<Animator>().SetTrigger("shoot");
                GameObject crate = Instantiate(this.monsterCrate, this.shootingPointCanon.position, Quaternion.identity);
                crate.GetComponent<Crate>().type = Crate.CrateType.MONSTER;
                this.currentMonsterCrateDelay = this.monsterCrateDelay;
            }
            else
            {
                this.currentMonsterCrateDelay -= Time.deltaTime;
            }
        }
        else
        {
            // The delay keeps counting down outside the zones and during a hold, so a ship that
            // enters a zone with an expired delay fires at once.
            this.currentMonsterCrateDelay -= Time.deltaTime;
        }
    }

    void Hold()
    {
        // The ship holds once per pass, when it is within 0.05 units of x = 0; alreadyStopped
        // blocks a second hold until TurnAroundOnLevelEnd clears it.
        if(this.transform.position.x > -0.05f && this.transform.position.x < 0.05f)
        {
            if (!alreadyStopped && !crashing)
            {
                this.hold = true;
                this.alreadyStopped = true;
                StartCoroutine(this.Bombing());
            }
        }
    }

    /// <summary>
    /// Fires three bombs, each after bombShootingDelay, then waits one more second before releasing
    /// the hold; with a delay of 0.5 the ship stands still for 2.5 seconds.
    /// </summary>
    IEnumerator Bombing()
    {
        int bombsToDrop = 3;
        for(int i = 0; i < bombsToDrop; i++)
        {
            yield return new WaitForSeconds(this.bombShootingDelay);
            this.FireCanon();
        }

        yield return new WaitForSeconds(1f);
        this.hold = false;
    }

    void FireCanon()
    {
        if (!dead && !crashing)
        {
            this.canonGobo.GetComponent<Animator>().SetTrigger("shoot");
            GameObject bowlingBall = Instantiate(this.bomb, this.shootingPointCanon.position, Quaternion.identity);
            // Putting the ship on the bomb's ignore list keeps the bomb from exploding on the ship
            // that fired it.
            bowlingBall.GetComponent<Canonball>().AddIgnoreOnCollision(this.gameObject);
        }
    }

    void Shoot()
    {
        if(!dead && !crashing &&currentShootingDelay <= 0 && !hold)
        {
            bool hitTarget = false;

            // The integer Random.Range returns 0 to 9, so the chance of aiming at Herrmann is
            // (hitChance + 1) in 10: 0 gives 10 percent, and 9 or 10 give certainty.
            if(Random.Range(0,10) <= this.hitChance)
            {
                hitTarget = true;
            }

            Vector3 targetPosition;

            if (hitTarget)
            {
                targetPosition = Herrmann.herrmann.transform.position;
            }
            else
            {
                // A miss aims 5 units past Herrmann, on the side away from the ship, and 1 unit
                // lower.
                if(this.transform.position.x < Herrmann.herrmann.transform.position.x)
                {
                    targetPosition = new Vector3(Herrmann.herrmann.transform.position.x + 5f, Herrmann.herrmann.transform.position.y - 1f, 1f);
                }
                else
                {
                    targetPosition = new Vector3(Herrmann.herrmann.transform.position.x - 5f, Herrmann.herrmann.transform.position.y - 1f, 1f);
                }
            }

            this.crossbowGobo.GetComponent<Animator>().SetTrigger("shoot");
            GameObject arrow = Instantiate(this.bolt, this.shootingPointCrossbow.position, Quaternion.identity);
            arrow.GetComponent<Bolt>().AddIgnoreOnCollision(this.gameObject);
            arrow.GetComponent<Bolt>().target = targetPosition;
            this.currentShootingDelay = this.shootingDelay;
        }
        else if(currentShootingDelay > 0)
        {
            this.currentShootingDelay -= Time.deltaTime;
        }
    }

    void Crashing()
    {
        if (crashing && !this.dead)
        {
            // The ship sinks three times faster than it travels, per frame and scaled by
            // Time.timeScale, until the floor trigger marks it dead.
            this.transform.Translate(new Vector2(0, -1) * (this.movementSpeed * 3) * Time.timeScale);
        }
    }

    protected override void TurnAroundOnLevelEnd()
    {
        // When the ship is more than 15.5 units from Herrmann horizontally and not crashing, it
        // refocuses on him and may hold at the centre again on its next pass.
        if (Mathf.Abs(this.transform.position.x - Herrmann.herrmann.transform.position.x) > 15.5f && !currentPig && this.turnAroundOnLevelEnd && !this.crashing)
        {
            this.FocusHerrmann();
            this.alreadyStopped = false;
        }
    }

    protected override void Move()
    {
        float factor = this.movementSpeed;

        if (moving && !this.hold)
        {
            // The distance moved is per frame, not per second, and is multiplied by
            // Time.timeScale, so a time scale of zero halts it; movement also stops during a hold.
            this.transform.Translate(Vector2.right * factor * Time.timeScale);
        }
        else
        {
            //stop movement update
        }
    }

    void Floating()
    {
        if (!crashing)
        {
            //up and down floating
            transform.position = Vector3.Lerp(transform.position, new Vector2(transform.position.x, startingYPosition + this.floatingRange * floatDirection), Time.deltaTime * floatSmoothing);

            if (transform.position.y + 0.05f >= startingYPosition + floatingRange)
            {
                this.floatDirection = -1;
            }
            else if (transform.position.y - 0.05f <= startingYPosition - floatingRange)
            {
                this.floatDirection = 1;
            }
        }
    }

    public override bool Hit(float damage, float knockBackFactor, bool blownAway = false, bool armorPiercing = false)
    {
        // Once the ship is crashing, hits are refused and false is returned, so no further damage
        // is applied.
        if (!this.crashing) {

            this.spriteRenderer.GetComponent<SpriteFlash>().Flash(0.15f);

            this.currentHP -= damage;

            // Hit points reaching zero do not destroy the ship; they start the crash and the
            // explosion loop instead.
            if (this.currentHP <= 0)
            {
                crashing = true;
                StartCoroutine(this.ExplosionsCrashing());
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Empty override: explosion hits have no effect on the airship.
    /// </summary>
    public override void ExplosionHit(Explosion explosion)
    {
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {

        // Reaching the floor is the actual death. Clearing moving ends the ExplosionsCrashing
        // loop, and Die takes over.
        if (collision.tag == "Floor")
        {
            this.dead = true;
            this.moving = false;

            StartCoroutine(this.Die());
        }
    }

    IEnumerator ExplosionsCrashing()
    {
        // Spawns an explosion every 0.35 seconds at a random offset of about 2.5 units in each
        // direction, for as long as the ship is crashing and still moving.
        while (crashing && moving)
        {
            yield return new WaitForSeconds(0.35f);
            Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Explosion"), new Vector2(transform.position.x + Random.Range(-2.5f, 2.6f), transform.position.y + Random.Range(-2.5f, 2.6f)), Quaternion.identity);
        }
    }

    /// <summary>
    /// Twelve explosions 0.15 seconds apart, about 1.8 seconds in all, play before the ship
    /// unregisters, switches back to the normal level music and is destroyed.
    /// </summary>
    IEnumerator Die()
    {
        int explosions = 12;

        for(int i = 0; i < explosions; i++)
        {
            yield return new WaitForSeconds(0.15f);
            Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Explosion"), new Vector2(transform.position.x + Random.Range(-2.5f, 2.6f), transform.position.y + Random.Range(-2.5f, 2.6f)), Quaternion.identity);
        }
        LevelController.level.UnregisterMonster();
        MusicController.musicController.PlayNormalLevelMusic(0.25f);

        Destroy(this.gameObject);
    }
}
