/*
 * A bomb flies toward its target at constant speed and is removed once its sprite leaves every
 * camera's view. On touching the floor, a monster or an enemy projectile that isn't on its ignore
 * list, it replaces itself with a large explosion that drops coins and carries the bomb's
 * rageFactor.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb : WeaponController {

    public GameObject explosion;
    private List<GameObject> ignoreOnCollision = new List<GameObject>();


    /// <summary>
    /// The base Start is not called; only the rigidbody, the sprite renderer and the facing toward
    /// target are set up here, so target must be set before the first frame.
    /// </summary>
    protected override void Start()
    {
        rBody = GetComponent<Rigidbody2D>();
        spriteRenderer = sprite.GetComponent<SpriteRenderer>();

        transform.right = (target - transform.position).normalized;
    }

    protected override void Update()
    {
        sprite.transform.rotation = Quaternion.Euler(sprite.transform.rotation.x, sprite.transform.rotation.y, transform.rotation.z * -1f);
    }

    protected override void FixedUpdate()
    {
        rBody.AddRelativeForce(Vector2.right * movementSpeed);
        rBody.velocity = movementSpeed * rBody.velocity.normalized;

        if (!spriteRenderer.isVisible)
        {
            Destroy(this.gameObject);
        }
    }
  

    public bool AddIgnoreOnCollision(GameObject go)
    {
        for (int i = 0; i < ignoreOnCollision.Count; i++)
        {
            if (ignoreOnCollision[i] == go)
            {
                return false;
            }
        }

        ignoreOnCollision.Add(go);
        return true;
    }

    private bool FindIgnoreOnCollisionGO(GameObject go)
    {
        for (int i = 0; i < ignoreOnCollision.Count; i++)
        {
            if (ignoreOnCollision[i] == go)
            {
                return true;
            }
        }
        return false;
    }
    
    private void Explode()
    {
        // The explosion's Start has not run yet, so the size, coins and rageFactor set here are
        // already in place when it explodes on its first frame.
        GameObject _explosion = Instantiate(explosion, transform.position, Quaternion.identity);
        _explosion.GetComponent<Explosion>().SetExplosionSize(Explosion.Size.LARGE);
        _explosion.GetComponent<Explosion>().coins = true;
        _explosion.GetComponent<Explosion>().rageFactor = rageFactor;

        Destroy(gameObject);
    }
    protected override void OnTriggerEnter2D(Collider2D col)
    {


        if (!FindIgnoreOnCollisionGO(col.gameObject))
        {
            switch (col.tag)
            {
                case "Floor":
                    Explode();
                    break;
                case "Monster":       
                    Explode();
                    break;
                case "EnemyProjectile":
                    Explode();
                    break;
            } 
        }
        
    }
}
