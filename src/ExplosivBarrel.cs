/*
 * A barrel that, when a Weapon-tagged collider enters its trigger, spawns the library's Explosion
 * effect at large size and destroys both the weapon and itself.
 */
using UnityEngine;

public class ExplosivBarrel : MonoBehaviour
{
   
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        
        if (col.tag == "Weapon")
        {
            GameObject explosion;
            explosion = Instantiate(EffectLibrary.effectLibrary.GetEffectByName("Explosion"), transform.position, Quaternion.identity);
            explosion.GetComponent<Explosion>().size = Explosion.Size.LARGE;
            Destroy(col.gameObject);
            Destroy(gameObject);
        }
    }


    private void OnCollisionEnter2D(Collision2D col)
    {
        switch (col.gameObject.tag)
        {
            case "Floor":
                // A non-trigger collision with the Floor puffs ground smoke 0.4 units above the
                // barrel.
                Instantiate(EffectLibrary.effectLibrary.GetEffectByName("GroundSmoke"),
                            new Vector2(transform.position.x, transform.position.y + 0.4f),
                            Quaternion.identity);
                break;
            default:
                break;
        }

           
    }
}
