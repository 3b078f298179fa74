/*
 * Loose armour fragment that shows its assigned sprite, gets one push in a random, mostly upward
 * direction when it starts, and disappears after two seconds.
 */
using UnityEngine;

public class ArmorPiece : MonoBehaviour
{
    Rigidbody2D rBody;
    public SpriteRenderer spriteRenderer;
    public Sprite sprite;


    // Start is called before the first frame update
    void Start()
    {
        this.spriteRenderer.sprite = this.sprite;

        this.rBody = GetComponent<Rigidbody2D>();
        this.rBody.AddForce(new Vector2(Random.Range(-1f, 1.1f), Random.Range(0.5f, 1.5f)) * Random.Range(150, 300));
        Destroy(this.gameObject, 2f);
    }
}
