/*
 * A sumo pig that chooses a side when spawned, lands, transforms and then knocks monsters back.
 * Start places it at x of +4 or -4. When one other sumo exists it takes the opposite side, and
 * when more than one other exists it destroys itself. On touching the floor it stops falling,
 * becomes a trigger and plays its transform animation. SetActive switches attacks on. A monster
 * staying in the trigger starts the attack animation, Attack then knocks that monster back, and
 * the level's BOOSTER status removes the pig.
 */
using UnityEngine;

public class SumoPig : MonoBehaviour
{
    public float attackCooldown = .5f;
    private float currentAttackCooldown;

    public Animator anim;
    public SpriteRenderer spriteRenderer;

    private Rigidbody2D rBody;
    public int pos;
    private bool active;

    private GameObject currentTarget;
    
    private void Start()
    {
        rBody = GetComponent<Rigidbody2D>();

        // The search includes this object, so a length of 2 means exactly one other sumo.
        var sumos = GameObject.FindGameObjectsWithTag("SumoPig");

        if (sumos.Length == 2)
        {
            foreach (var sumo in sumos)
            {
                if (sumo == gameObject)
                    continue;

                // If the other sumo is at pos 1, which is x = 4, this one goes to x = -4 and is
                // rotated 180 degrees. Otherwise it takes the right side.
                if (sumo.GetComponent<SumoPig>().pos == 1)
                {
                    transform.position = new Vector2(-4f, transform.position.y);
                    transform.Rotate(0f, 180f, 0f);
                    pos = -1;
                }
                else
                {
                    transform.position = new Vector2(4f, transform.position.y);
                    pos = 1;
                }
            }
        }
        else if (sumos.Length > 2)
        {
            Destroy(gameObject);
        }
        else
        {
            // The integer range gives 1 to 10, so values 1 to 5 place the pig on the right: a 50%
            // chance.
            var rnd = Random.Range(1, 11);

            if (rnd <= 5)
            {
                transform.position = new Vector2(4f, transform.position.y);
                pos = 1;
            }
            else
            {
                transform.position = new Vector2(-4f, transform.position.y);
                transform.Rotate(0f, 180f, 0f);
                pos = -1;
            }
        }
    }

    private void Update()
    {
        Cooldown();
        RemoveSumo();
    }

    private void RemoveSumo()
    {
        // Only an active sumo is removed when the level enters BOOSTER status, and it leaves a
        // smoke effect behind.
        if (active && LevelController.level.status == LevelController.Status.BOOSTER)
        {
            Instantiate(EffectLibrary.effectLibrary.GetEffectByName("SmokeAir"), transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }

    private void Cooldown()
    {
        if (currentAttackCooldown > 0f)
            currentAttackCooldown -= Time.deltaTime;
    }
    
    public void Transform()
    {
        anim.SetTrigger("transform");
    }

    public void SetActive()
    {
        active = true;
    }

    public void Attack()
    {
        if (currentTarget && active)
        {
            var knockBackDirection = 1;
            // The direction is 1 when the target's facing sign matches pos, and -1 otherwise,
            // including a target whose right.x is exactly 0.
            if (currentTarget.transform.right.x > 0f && pos == 1 || 
                currentTarget.transform.right.x < 0f && pos == -1)
                knockBackDirection = 1;
            else
                knockBackDirection = -1;
            // The target drops its pig before the strong knockback of 800 over 0.4 s.
            currentTarget.GetComponent<Monster>().DropPig();
            currentTarget.GetComponent<Monster>().StartKnockback(800f, .4f, knockBackDirection);
            Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Hit"),
                new Vector2(transform.position.x, transform.position.y - .4f), Quaternion.identity);
            CamShaker.camShaker.Shake(.02f, .1f);
            // Clearing the target lets OnTriggerStay2D choose a new one once the cooldown has run
            // out.
            currentTarget = null;
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        // Only one target is held at a time, and each pick restarts the attack cooldown.
        if (active && col.tag == "Monster" && currentAttackCooldown <= 0f && !currentTarget)
        {
            currentAttackCooldown = attackCooldown;
            currentTarget = col.gameObject;
            anim.SetTrigger("attack");
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Floor")
        {
            // Zeroing gravity and velocity pins the pig where it lands, and turning the collider
            // into a trigger lets monsters pass through it.
            rBody.gravityScale = 0f;
            rBody.velocity = Vector3.zero;
            GetComponent<Collider2D>().isTrigger = true;
            Transform();
        }
    }
}
