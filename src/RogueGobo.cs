/*
 * A monster that hides and peeks as it walks across the stage. Each Update runs Hide, LookAround
 * and StealPig in turn. In the outer bands, where x is between 3 and 11 on either side, it
 * switches the animator into hiding. While hidden and past x of ±3.5 it stops to look around and
 * may throw a knife at Herrmann. Once its random countdown runs out near the centre, it comes out
 * of hiding to go for a pig. Hidding, PopOut, StopLookingAround, FlipBack and SpawnKnife are
 * public and not called in this class. They switch colliders and facing back, and movement resumes
 * through the MoveOn coroutine.
 */
using System.Collections;
using UnityEngine;

public class RogueGobo : Monster
{
    public float hideDelay = 2f;
    private float currentHideDelay;
    public float lookAroundInterval = 4f;
    private float currentLookAroundDelay;
    public Collider2D aimCollider;
    public Transform shootingPoint;
    public float knifeThrowingChance = 0.5f;
    public Transform warningIndicator;
    public GameObject knife;
    public AudioClip warningAudio;
    public float stealPigCountdown;
    private float currentStealPigCountdown;

    private bool hidden;
    public Vector3 transformBefore;
    private bool stealingPig;

    protected override void Start()
    {
        base.Start();

        // FlipBack restores transform.right to this stored facing whenever the two differ.
        transformBefore = transform.right;
        currentHideDelay = hideDelay;
        // The countdown is drawn from 50% to 150% of stealPigCountdown. For example, 10 gives
        // between 5 and 15 seconds.
        currentStealPigCountdown = Random.Range(stealPigCountdown - stealPigCountdown * 0.5f,
            stealPigCountdown + stealPigCountdown * 0.5f);
    }

    public void Warning()
    {
        Instantiate(EffectLibrary.effectLibrary.GetEffectByName("BlinkEffect"), warningIndicator.position,
            Quaternion.identity);
        AudioPlayer.audioPlayer.PlaySound(warningAudio);
    }

    /// <summary>
    /// These empty overrides make calls to TakeArmor and TakeShield do nothing for this monster.
    /// </summary>
    public override void TakeArmor()
    {
    }

    public override void TakeShield()
    {
    }

    protected override void Update()
    {
        base.Update();

        Hide();
        LookAround();
        StealPig();
    }

    private void StealPig()
    {
        // This fires only inside x from -3 to 3. Nothing in this class clears stealingPig once it
        // is set, so the steal run happens at most once per gobo.
        if (currentStealPigCountdown <= 0f && transform.position.x >= -3f && transform.position.x <= 3f && !stealingPig)
        {
            stealingPig = true;
            FocusHerrmann();
            moving = false;
            // Clearing "hidden" brings the gobo out of hiding.
            hidden = false;
            spriteRenderer.GetComponent<Animator>().SetBool("hidden", false);
        }
        else
        {
            // The countdown keeps falling while the gobo is outside the centre. It can go negative
            // there, which makes the steal trigger as soon as the gobo enters the centre band.
            currentStealPigCountdown -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Makes the gobo hittable and aimable again, and lets it walk on after 0.5 s.
    /// </summary>
    public void PopOut()
    {
        GetComponent<Collider2D>().enabled = true;
        aimCollider.enabled = true;
        StartCoroutine(MoveOn(0.5f));
    }

    private void LookAround()
    {
        // Because LookingAround sets moving to false at once, this condition fails on later frames
        // and the coroutine is not started repeatedly. The delay is reset only by
        // StopLookingAround or Hidding.
        if (hidden && !stealingPig && moving && currentLookAroundDelay <= 0f &&
            (transform.position.x <= -3.5f || transform.position.x > 3.5f))
            StartCoroutine(LookingAround());
        else
            currentLookAroundDelay -= Time.deltaTime;
    }

    /// <summary>
    /// Turns both colliders off again, resumes walking after 0.25 s and draws a fresh look-around
    /// delay.
    /// </summary>
    public void StopLookingAround()
    {
        GetComponent<Collider2D>().enabled = false;
        aimCollider.enabled = false;
        StartCoroutine(MoveOn(.25f));
        currentLookAroundDelay = GetLookAroundDelay();
    }

    /// <summary>
    /// Returns true for every hit on a living gobo, even when armor absorbs all the damage. It
    /// returns false only once the gobo is dead.
    /// </summary>
    public override bool Hit(float damage, float knockBackFactor, bool blownAway = false, bool armorPiercing = false)
    {
        if (!dead)
        {
            spriteRenderer.GetComponent<SpriteFlash>().Flash(0.15f);

            var checkedDamage = 0f;
            if (!armorPiercing)
                checkedDamage = CheckArmor(damage);
            else
                checkedDamage = damage;

            if (checkedDamage > 0f)
            {
                currentHP -= checkedDamage;

                // A shocked gobo does not die here even at zero or negative HP.
                if (currentHP <= 0f && !shocked)
                {
                    Die(knockBackFactor, blownAway);
                    return true;
                }

                // The integer range gives 0 to 9, so 6 of the 10 values pass, a 60% chance of a
                // hurt sound.
                if (Random.Range(0, 10) <= 5)
                {
                    currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
                    currentAudioPlayer.GetComponent<AudioController>()
                        .Play(gotHitSounds[Random.Range(0, gotHitSounds.Count)], 0.5f);
                }

                var hitDirection = HitDirection();
                if (!shocked && !frozen)
                {
                    if (hitDirection == "front")
                        spriteRenderer.GetComponent<Animator>().SetTrigger("gotHitFront");
                    else
                        spriteRenderer.GetComponent<Animator>().SetTrigger("gotHitBack");
                }

                // Front hits pass -1 to StartKnockback and all other hits pass +1. The initial -1
                // is always overwritten.
                var knockBackDirection = -1;
                if (hitDirection == "front")
                    knockBackDirection = -1;
                else
                    knockBackDirection = 1;

                // For example, a knockBackFactor of 2 gives a force of 200 lasting 0.1 s.
                StartKnockback(100f * knockBackFactor, 0.1f, knockBackDirection);

                // A hit cancels any look-around animation that is in progress.
                spriteRenderer.GetComponent<Animator>().SetBool("lookAround", false);
            }

            return true;
        }

        return false;
    }

    private IEnumerator LookingAround()
    {
        transformBefore = transform.right;
        FocusHerrmann();
        moving = false;
        GetComponent<Collider2D>().enabled = true;
        aimCollider.enabled = true;

        spriteRenderer.GetComponent<Animator>().SetBool("lookAround", true);

        // The float Random.Range includes both ends, so the gobo pauses between 1 and 2.1 seconds.
        yield
        return new WaitForSeconds(Random.Range(1f, 2.1f));

        // The roll spans 0 to 1.1 rather than 0 to 1. A knifeThrowingChance of 0.5 therefore
        // throws about 0.5/1.1, or 45%, of the time.
        if (Random.Range(0f, 1.1f) <= knifeThrowingChance)
            ThrowKnife();
        else
            spriteRenderer.GetComponent<Animator>().SetBool("lookAround", false);
    }

    protected override void TakePig(GameObject pig)
    {
        // A hidden gobo can never take a pig, and the pig must be kinematic to be picked up.
        if (!currentPig && !hidden && pig.GetComponent<Rigidbody2D>().isKinematic && !blownAway && !dead && !frozen &&
            !shocked)
        {
            LevelController.level.noPigTouched = false;
            currentPig = pig;
            currentPig.GetComponent<Pig>().PickUp(gameObject, false);

            spriteRenderer.GetComponent<Animator>().SetBool("carrying", true);
            currentAudioPlayer = Instantiate(audioPlayer, transform.position, Quaternion.identity);
            currentAudioPlayer.GetComponent<AudioController>()
                .Play(takeSounds[Random.Range(0, takeSounds.Count)], 0.6f);

            // The armor shield object is switched off while the gobo carries a pig.
            armorShield.SetActive(false);

            Escape();
        }
    }

    private void ThrowKnife()
    {
        spriteRenderer.GetComponent<Animator>().SetTrigger("throwKnife");
    }

    public void FlipBack()
    {
        if (transformBefore != transform.right)
            transform.right = transformBefore;
    }

    public void SpawnKnife()
    {
        // The knife aims at the point where Herrmann stands at spawn time, not at Herrmann as he
        // moves.
        var go = Instantiate(knife, shootingPoint.position, Quaternion.identity);
        go.GetComponent<ThrowingKnife>().target = Herrmann.herrmann.transform.position;
        spriteRenderer.GetComponent<Animator>().SetBool("lookAround", false);
    }

    private float GetLookAroundDelay()
    {
        // The delay spans 0.5 to 2.5 times lookAroundInterval. For example, 4 gives between 2 and
        // 10 seconds.
        return Random.Range(lookAroundInterval - lookAroundInterval * 0.5f,
            lookAroundInterval + lookAroundInterval * 1.5f);
    }

    /// <summary>
    /// Marks the gobo hidden and turns both colliders off, so it cannot be hit or aimed at while
    /// hidden. It walks on after 1 s.
    /// </summary>
    public void Hidding()
    {
        moving = false;
        hidden = true;
        currentLookAroundDelay = GetLookAroundDelay();
        GetComponent<Collider2D>().enabled = false;
        aimCollider.enabled = false;

        StartCoroutine(MoveOn(1f));
    }

    private void Hide()
    {
        // This only sets the animator's hidden flag. The hidden field itself is set later by
        // Hidding. currentHideDelay is never reset, so once it expires the zone checks alone
        // decide.
        if (!hidden && !stealingPig && currentPig == null && !shocked && !frozen && !dead &&
            currentHideDelay <= 0f &&
            (transform.position.x >= -11f && transform.position.x <= -3f ||
             transform.position.x <= 11f && transform.position.x >= 3f))
        {
            stealingPig = false;
            // An expired steal countdown is rerolled when the gobo hides, so the steal does not
            // fire the moment it reaches the centre.
            if (currentStealPigCountdown <= 0f)
                currentStealPigCountdown = Random.Range(stealPigCountdown - stealPigCountdown * 0.5f,
                    stealPigCountdown + stealPigCountdown * 0.5f);
            spriteRenderer.GetComponent<Animator>().SetBool("hidden", true);
        }
        else
        {
            currentHideDelay -= Time.deltaTime;
        }
    }

    private IEnumerator MoveOn(float t)
    {
        yield
        return new WaitForSeconds(t);
        moving = true;
    }

    protected override void Move()
    {
        if (!dead)
        {
            // A gobo carrying a pig moves at 0.6 times movementSpeed, and a hidden one at 1.25
            // times.
            var speedAdjustable = movementSpeed;
            if (currentPig)
                speedAdjustable = movementSpeed * 0.6f;
            else if (hidden)
                speedAdjustable = movementSpeed * 1.25f;

            if (moving && !shocked && !frozen && !knockedBack)
            {
                spriteRenderer.GetComponent<Animator>().SetBool("moving", true);
                // The step is scaled by Time.timeScale rather than deltaTime, so distance is per
                // frame and the gobo halts when timeScale is 0.
                transform.Translate(Vector2.right * speedAdjustable * Time.timeScale);
            }
            else if (spriteRenderer.GetComponent<Animator>().GetBool("moving"))
            {
                // The flag is written only when it is currently true, which avoids resetting the
                // animator every frame.
                spriteRenderer.GetComponent<Animator>().SetBool("moving", false);
            }
        }
    }
}
