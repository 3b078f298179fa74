/*
 * Moves a projectile along the angle set by its spawner, in a mode chosen by the Rigidbody2D
 * gravity scale. With gravity it gets one impulse at Start. Without gravity, FixedUpdate pushes it
 * along the angle and clamps its speed to force on every step. On a trigger contact, a
 * non-piercing projectile either bounces or is destroyed. A bounce switches it to gravity and
 * relaunches it at bouncedAngle. Piercing projectiles ignore contacts.
 */
using UnityEngine;

public class TestProjectile : MonoBehaviour
{
    private Rigidbody2D rBody;

    public float angle;
    
    public float force = 10;
    public bool piercing = false;
    public float bouncedAngle = 45f;
    public float misalignment = 0f;
    public bool bounce = true;
    public bool boomerang = false;
    public bool ammoLimit = false;
    public bool stuckInGround = true;
    public int damage = 1;
    public bool deflect = true;
    public float shootingDelay = .25f;
    public float rageFactor = .05f;
    
    private void Start()
    {
        rBody = GetComponent<Rigidbody2D>();
        
        if (rBody.gravityScale > 0f)
        {
            ThrowImpuls();
        }
    }

    private void Update()
    {
        
    }
    
    private void FixedUpdate()
    {
        ConstantMovement();
    }

    private void ThrowImpuls()
    {
        var direction = GetDirection();
        
        // The impulse is force times 50. For example, a force of 10 gives 500.
        rBody.AddForce(direction * (force * 50));
    }

    private void ConstantMovement()
    {
        // Once Bounce turns gravity on, this steering stops and the projectile flies
        // ballistically.
        if (rBody.gravityScale == 0f)
        {
            var direction = GetDirection();

            rBody.AddForce(direction * force);
            // The speed is held at force whatever the physics did, so only the direction changes.
            rBody.velocity = force * rBody.velocity.normalized;
        }
    }

    private Vector3 GetDirection()
    {
        var angle = this.angle;

        if (misalignment != 0f)
        {
            // The offset is re-rolled on every call, so in constant mode each physics step pushes
            // in a slightly different direction.
            angle += Random.Range(misalignment * (-1), misalignment);
        }

        return Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
    }

    private void Bounce()
    {
        if (bounce)
        {
            UseGravity();

            // A rightward projectile relaunches at bouncedAngle, for example 45 degrees. A
            // leftward one relaunches at 180 minus that angle, which gives 135.
            if (rBody.velocity.x >= 0f)
            {
                angle = bouncedAngle;
            }
            else if (rBody.velocity.x <= 0f)
            {
                angle = 180f - bouncedAngle;
            }

            // Velocity is cleared first so that the impulse alone sets the new flight.
            rBody.velocity = Vector3.zero;
            
            var direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;

            rBody.AddForce(direction * (force * 50));
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!piercing && bounce)
        {
            Bounce();
        }
        else if (!piercing && !bounce)
        {
            DestroyProjectile();
        }
    }

    private void UseGravity()
    {
        rBody.gravityScale = 1f;
    }

    private void DestroyProjectile()
    {
        Destroy(gameObject);
    }
}
