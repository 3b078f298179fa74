/*
 * Projectile that explodes when it touches the floor, a monster, an enemy projectile, the player
 * or a weapon, unless the touched object is on its ignore list. AirShip adds itself to that list
 * right after spawning a ball, so the ball does not burst on its own cannon.
 */
using System.Collections.Generic;
using UnityEngine;

public class Canonball : MonoBehaviour
{

    /// <summary>
    /// Objects whose triggers this ball passes through without exploding.
    /// </summary>
    List<GameObject> ignoreOnCollision = new List<GameObject>();
    public float stunTime = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns false and leaves the list unchanged when the object is already present, and true
    /// after adding it.
    /// </summary>
    public bool AddIgnoreOnCollision(GameObject go)
    {
        for(int i = 0; i < this.ignoreOnCollision.Count; i++)
        {
            if(this.ignoreOnCollision[i] == go)
            {
                return false;
            }
        }

        this.ignoreOnCollision.Add(go);

        return true;
    }

    bool FindIgnoreOnCollisionGO(GameObject go)
    {
        for (int i = 0; i < this.ignoreOnCollision.Count; i++)
        {
            if (this.ignoreOnCollision[i] == go)
            {
                return true;
            }
        }
        return false;
    }

    void Explode()
    {
        // The explosion effect is looked up by name in the shared effect library and spawned where
        // the ball is.
        Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Explosion"), this.transform.position, Quaternion.identity);

        Destroy(this.gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!this.FindIgnoreOnCollisionGO(col.gameObject))
        {
            // Any tag not listed here is ignored, so the ball passes through.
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
                case "Player":
                    Explode();
                    break;
                case "Weapon":
                    Explode();
                    break;
            }
        }
    }
}
