/*
 * Controls the player character. Each frame it fires projectiles while the player holds shoot,
 * starts and times the rage transformation, and runs down the stun and stun-immunity timers. It is
 * a scene-wide singleton reached through Herrmann.herrmann, which enemies use to stun it. While
 * transformed, stuns are ignored and shots fire faster and hit harder. The time scale is set to
 * 0.25 when the transformation starts, and the weapon held before is restored when it ends.
 * StackSizeChanged lifts it to a fixed height for each stack size, and ActivatePowerUp and
 * DeactivatePowerUp switch the element flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class Herrmann : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake.
    /// </summary>
    public static Herrmann herrmann;

    public GameObject audioPlayer;
    public List<AudioClip> throwSounds;

    public SpriteRenderer shadowSprite;

    public Transform aimCursor;

    public GameObject sprite;
    public Transform projectileOrigin;

    public GameObject currentWeapon;

    public GameObject normalWeapon;
    public GameObject epicWeapon;
    /// <summary>
    /// Weapon saved when the transformation starts and restored by EndTransformation.
    /// </summary>
    public GameObject weaponBeforeAxeplode;

    /// <summary>
    /// Seconds until the next shot; this counts down only in frames that do not fire.
    /// </summary>
    public float currentShootingDelay;

    public bool schwermann = false;
    /// <summary>
    /// While true, Shoot does nothing; Transform and EndTransformation both set it.
    /// </summary>
    public bool transforming = false;

    public float transformationTime;
    public float transformationTimeLeft = 0;

    /// <summary>
    /// Seconds of stun immunity after a stun ends.
    /// </summary>
    public float stunCooldown;

    private float currentStunCoolDown = 0;
    private float currentStunTime = 0;
    private bool stunned = false;

    /// <summary>
    /// Which throw animation played last, so that throws alternate.
    /// </summary>
    private int lastThrowing = 2;

    public GameObject specialWeapon;
    /// <summary>
    /// Compared in Shoot with an int from 0 to 100.
    /// </summary>
    public int specialWeaponChance = 0;

    public bool firePowerUp;
    public bool icePowerUp;
    public bool mudPowerUp;
    public bool lightningPowerUp;

    public bool attackSpeedPowerUp;
    public bool doubleDamagePowerUp;

    /**
     * Create the Singleton.
     */
    private void Singelton()
    {
        // Later instances destroy their own GameObject, so the first one is kept.
        if (!herrmann)
        {
            herrmann = this;
        }
        else if (herrmann != this)
        {
            Destroy(gameObject);
        }
    }

    private void Awake()
    {
        Singelton();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Shoot runs before Transform, so the frame that starts the transformation still fires
        // with the old settings.
        Shoot();
        Transform();
        ResetStun();
        CountDownTransformation();
    }

    public void LoseAnimation()
    {
        sprite.GetComponent<Animator>().SetTrigger("lose");
    }

    public void WinAnimation()
    {
        sprite.GetComponent<Animator>().SetTrigger("victory");
    }

    private void ResetStun()
    {
        // The stun timer counts down while stunned and ends the stun once it drops below zero. The
        // immunity timer then counts down only while not stunned. Example: GetStunned(1) with
        // stunCooldown 2 stuns for about 1 s and blocks new stuns for about 2 s more.
        if(stunned && currentStunTime > 0)
        {
            currentStunTime -= Time.deltaTime;
        }
        else if (stunned && currentStunTime < 0)
        {
            currentStunTime = 0;
            stunned = false;
            sprite.GetComponent<Animator>().SetBool("stunned", false);
        }
        if (!stunned && currentStunCoolDown > 0)
        {
            currentStunCoolDown -= Time.deltaTime;
        }
        else if (!stunned && currentStunCoolDown < 0)
        {
            currentStunCoolDown = 0;
        }
    }

    public void GetStunned(float time)
    {
        // Ignored while transformed, immune or already stunned, so a second stun never extends the
        // first.
        if (!schwermann && currentStunCoolDown <= 0 && currentStunTime <= 0)
        {
            sprite.GetComponent<Animator>().SetTrigger("gotHit");
            sprite.GetComponent<Animator>().SetBool("stunned", true);
            stunned = true;
            currentStunTime = time;
            currentStunCoolDown = stunCooldown;
        }
    }

    /**Transform in schwermann if the player presses the right mouse button or Fire2
    */
    private void Transform()
    {
        // Requires that the level is neither completed nor over, Herrmann is not transformed,
        // right mouse or Fire2 was pressed this frame, the rage bar is full, shooting is not
        // blocked and the game is not paused.
        if (LevelController.level.status != LevelController.Status.COMPLETED && LevelController.level.status != LevelController.Status.GAMEOVER && !schwermann && (Input.GetKeyDown(KeyCode.Mouse1) || Input.GetButtonDown("Fire2")) && LevelController.level.rageBar == LevelController.level.rageBarMax && 
            !LevelController.level.shootingBlocked && Time.timeScale > 0f)
        {
            weaponBeforeAxeplode = currentWeapon;
            InGameUI.ui.RageBarPuls(true);
            MusicController.musicController.PlaySchwermannMusic(0.5f);
            // Time.deltaTime is scaled, so while timeScale stays 0.25 the countdown takes four
            // times transformationTime in real seconds; 5 becomes 20.
            Time.timeScale = 0.25f;
            SkyLightningEffect.effect.Flash();
            // Any running stun and its immunity are cleared.
            stunned = false;
            currentStunTime = 0;
            currentStunCoolDown = 0;
            CamShaker.camShaker.Earthquake(0.135f, 1.75f);
            BackgroundController.backgroundController.DarkenSky();
            schwermann = true;
            sprite.GetComponent<Animator>().SetBool("schwermann", true);
            sprite.GetComponent<Animator>().SetTrigger("transform");
            transforming = true;
            transformationTimeLeft = transformationTime;
        }
    }

    private void CountDownTransformation()
    {
        if (schwermann)
        {
            if(transformationTimeLeft > 0)
            {
                transformationTimeLeft -= Time.deltaTime;
                LevelController.level.CountDownAxeplode(transformationTimeLeft, transformationTime);
            }
            // Reaching zero ends the transformation only once, since EndTransformation clears
            // schwermann.
            if (transformationTimeLeft <= 0)
            {
                transformationTimeLeft = 0;
                EndTransformation();
            }
        }
    }

    public void EndTransformation()
    {
        InGameUI.ui.RageBarPuls(false);
        schwermann = false;
        transforming = true;
        LevelController.level.EmptyRage();
        BackgroundController.backgroundController.BrightenSky();
        MusicController.musicController.PlayNormalLevelMusic(0.25f);
        sprite.GetComponent<Animator>().SetBool("schwermann", false);
        sprite.GetComponent<Animator>().SetTrigger("transformBack");
        currentWeapon = weaponBeforeAxeplode;
    }

    /**
     * Changes the herrmann position based on stack size
     */
    public void StackSizeChanged(int size)
    {
        // Sizes 1 to 10 hide the shadow and lift Herrmann to a fixed y; sizes 3 and 4 share a
        // height, as do 8 and 9. Any other size, including 0, shows the shadow and sets the lowest
        // height. x never changes.
        switch (size)
        {
            case 1:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -3.04f);
                break;
            case 2:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -2.92f);
                break;
            case 3:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -2.35f);
                break;
            case 4:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -2.35f);
                break;
            case 5:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -1.83f);
                break;
            case 6:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -1.58f);
                break;
            case 7:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -1.13f);
                break;
            case 8:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -0.55f);
                break;
            case 9:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -0.55f);
                break;
            case 10:
                shadowSprite.enabled = false;
                transform.position = new Vector2(transform.position.x, -0.08f);
                break;
            default:
                shadowSprite.enabled = true;
                transform.position = new Vector2(transform.position.x, -3.63f);
                break;
        }
    }
    
    /**
     * Shoot a bomb while the player is shooting
     */
    private void Shoot()
    {
        // Nothing is fired, and the delay does not count down, while transforming, stunned, the
        // level is over or completed, or shooting is blocked.
        if (!transforming && !stunned && !LevelController.level.gameOver && !LevelController.level.levelCompleted && !LevelController.level.shootingBlocked)
        {
            bool shooting = PlayerControls.playerControls.shooting;
            float angle = PlayerControls.playerControls.angle;

            if (shooting)
            {
                // Aiming into the left half, with the angle above 90 or below -90 degrees, mirrors
                // the sprite.
                if((angle > 90 && angle <= 180) || (angle >= -180 && angle < -90))
                {
                    sprite.GetComponent<SpriteRenderer>().flipX = true;
                }
                else
                {
                    sprite.GetComponent<SpriteRenderer>().flipX = false;
                }
            }

            if (shooting && currentShootingDelay <= 0)
            {
                // Example: a 0.6 s delay drops to 0.2 s with the attack-speed power-up, and to
                // 0.12 s if Herrmann is also transformed.
                if (CurrentPowerUps.currentPowerUps.GetPowerUpByType(PowerUp.powerUpType.ATTACKSPEED))
                {
                    currentShootingDelay = currentWeapon.GetComponent<Weapon>().shootingDelay / 3;
                }
                else
                {
                    currentShootingDelay = currentWeapon.GetComponent<Weapon>().shootingDelay;
                }

                if (schwermann)
                {
                    currentShootingDelay *= 0.6f;
                }

                GameObject bomb = currentWeapon;

                // Random.Range(0, 101) gives 0 to 100, so a chance of 10 picks the special weapon
                // for 11 of 101 values, and a chance of 0 never does.
                int randomValue = Random.Range(0, 101);

                if(specialWeaponChance > 0 && randomValue <= specialWeaponChance)
                {
                    bomb = specialWeapon;
                }

                // The projectile spawns 1.5 units from projectileOrigin along the aim angle.
                Vector2 spawnPosition = projectileOrigin.position + Quaternion.AngleAxis(angle, Vector3.forward) * Vector2.right * 1.5f;

                GameObject projectile = Instantiate(bomb, spawnPosition, Quaternion.identity);

                if (schwermann)
                {
                    // Only the spawned instance's Weapon component is scaled: 4 times the
                    // knockback and 2 times the damage.
                    projectile.GetComponent<Weapon>().knockBackFactor *= 4;
                    projectile.GetComponent<Weapon>().damage *= 2;
                }

                projectile.GetComponent<Weapon>().angle = angle;
                GameObject audioPlayerInstance = Instantiate(audioPlayer, transform.position, Quaternion.identity);
                // throwSounds must hold at least one clip; each throw sound plays on its own new
                // audio object.
                audioPlayerInstance.GetComponent<AudioController>().Play(throwSounds[Random.Range(0, throwSounds.Count)], 0.5f);

                string trigger;
                // The flag set here alternates between throwing1 and throwing2 on each shot.
                if (lastThrowing == 1)
                {
                    trigger = "throwing2";
                    lastThrowing = 2;
                }
                else
                {
                    trigger = "throwing1";
                    lastThrowing = 1;
                }

                sprite.GetComponent<Animator>().SetBool(trigger, true);
            }
            else if (currentShootingDelay > 0)
            {
                currentShootingDelay -= Time.deltaTime;
            }

        }
    }

    public void ActivatePowerUp(PowerUp.powerUpType type)
    {
        // Only the four element types set a flag, and any other type leaves all flags as they are.
        // Attack speed is read from CurrentPowerUps in Shoot instead.
        switch (type)
        {
            case PowerUp.powerUpType.FIRE:
                firePowerUp = true;
                break;
            case PowerUp.powerUpType.ICE:
                icePowerUp = true;
                break;
            case PowerUp.powerUpType.MUD:
                mudPowerUp = true;
                break;
            case PowerUp.powerUpType.LIGHTNING:
                lightningPowerUp = true;
                break;
        }
    }

    public void DeactivatePowerUp(PowerUp.powerUpType type)
    {
        switch (type)
        {
            case PowerUp.powerUpType.FIRE:
                firePowerUp = false;
                break;
            case PowerUp.powerUpType.ICE:
                icePowerUp = false;
                break;
            case PowerUp.powerUpType.MUD:
                mudPowerUp = false;
                break;
            case PowerUp.powerUpType.LIGHTNING:
                lightningPowerUp = false;
                break;
        }
    }

    public void ExplosionHit()
    {
        // A 1-second stun, subject to the rules in GetStunned.
        GetStunned(1);
    }
}
