/*
 * Breaks an object apart. On start it spawns fragmentAmount physics fragments with random sprites,
 * throws them in random directions and removes itself after 0.1 seconds.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Crushable : MonoBehaviour
{
    public List<Sprite> fragments;
    public int fragmentAmount;
    public float fragmentRadius;
    public float force;
    public float bounciness;


    // Start is called before the first frame update
    void Start()
    {
        // Fragments are scaled by 4, and a circle collider's radius is multiplied by its transform
        // scale, so dividing by 4 keeps the world radius at the configured value.
        fragmentRadius = fragmentRadius / 4;
        SpawnFragments();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void SpawnFragments()
    {
        for (int i = 0; i < this.fragmentAmount; i++)
        {
            GameObject fragment = new GameObject();
            fragment.transform.localScale = new Vector3(4, 4, 4);
            fragment.AddComponent<SpriteRenderer>().sprite = this.fragments[Random.Range(0, this.fragments.Count)];
            fragment.GetComponent<SpriteRenderer>().sortingOrder = 20;
            fragment.AddComponent<Rigidbody2D>();

            fragment.AddComponent<CircleCollider2D>().radius = fragmentRadius;
            fragment.GetComponent<Rigidbody2D>().mass = 0.25f;
            fragment.transform.position = this.transform.position;

            // Each axis is random between -1 and 1.1. Later fragments get slightly stronger
            // impulses and live slightly longer: with 5 fragments, the last one gets force + 0.4
            // and lasts 2.9 seconds.
            fragment.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-10f, 11f) * 0.1f, Random.Range(-10f, 11f) * 0.1f) * (force + i * 0.1f), ForceMode2D.Impulse);
            Destroy(fragment.gameObject, 2.5f + i * 0.1f);
        }

        Destroy(this.gameObject, 0.1f);
    }
}
