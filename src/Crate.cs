/*
 * Crate that stays weightless while it has a parent and falls under gravity once detached. When it
 * lands on the floor or a barrel it plays a sound and a smoke effect, then opens in a short timed
 * sequence. Depending on its type, it releases either a power-up or a goblin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crate : MonoBehaviour
{
    Rigidbody2D rBody;
    public Animator anim;
    public AudioClip openSound;
    public AudioClip landingSound;
    public PowerUp.powerUpType predefinedPowerUp;
    /// <summary>
    /// Set by whatever spawns the crate; AirShip sets MONSTER on the crates it launches.
    /// </summary>
    public CrateType type;

    public enum CrateType
    {
        POWER_UP,
        MONSTER
    };

    // Start is called before the first frame update
    void Start()
    {
        rBody = GetComponent<Rigidbody2D>();
        rBody.gravityScale = 0;
    }

    void Update()
    {
        CheckParent();
    }

    /// <summary>
    /// Because this runs every frame, a crate starts falling from the moment it is detached from
    /// any parent.
    /// </summary>
    void CheckParent()
    {
        if (this.transform.parent == null)
        {
            this.rBody.gravityScale = 1;
        }
        else
        {
            this.rBody.gravityScale = 0;
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Floor" || col.gameObject.tag == "Barrel")
        {
            AudioPlayer.audioPlayer.PlaySound(this.landingSound);
            Instantiate(EffectLibrary.effectLibrary.GetEffectByName("GroundSmoke"), new Vector2(this.transform.position.x, this.transform.position.y + 0.4f), Quaternion.identity);
            StartCoroutine(this.OpenCrate());
        }
    }

    /// <summary>
    /// The collider and physics are switched off first, so no further collision can restart the
    /// sequence. The hit effect follows at 0.05 seconds, the open animation at 0.15 seconds and the
    /// contents at 0.2 seconds; the crate itself is removed one second after that.
    /// </summary>
    IEnumerator OpenCrate()
    {
        this.GetComponent<Collider2D>().enabled = false;
        this.rBody.isKinematic = true;
        yield return new WaitForSeconds(0.05f);

        Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Hit"), transform.position, Quaternion.identity);

        AudioPlayer.audioPlayer.PlaySound(this.openSound);

        yield return new WaitForSeconds(0.1f);
        anim.SetTrigger("open");

        yield return new WaitForSeconds(0.05f);
        if (this.type == CrateType.POWER_UP)
        {
            GameObject powerUp;

            // RANDOM means a random power-up from the library.
            if (this.predefinedPowerUp == PowerUp.powerUpType.RANDOM)
            {
                powerUp = PowerUpLibrary.powerUpLibrary.GetRandomPowerUp();
            }
            else
            {
                powerUp = PowerUpLibrary.powerUpLibrary.GetPowerUpByType(this.predefinedPowerUp);
            }

            Instantiate(powerUp, transform.position, Quaternion.identity);
        }
        else if (this.type == CrateType.MONSTER)
        {
            // A monster crate releases a goblin regardless of predefinedPowerUp.
            Instantiate(SpawnableObjectsLibrary.spawnableObjectsLibrary.GetSpawnableObjectByType(SpawnObject.Objects.GOBLIN), transform.position, Quaternion.identity);
        }

        Destroy(gameObject, 1f);
    }
}
