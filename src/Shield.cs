/*
 * Absorbs non-armor-piercing weapon hits on a monster's shield and breaks once its durability is
 * used up. Armor-piercing weapons pass through without any effect.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public int durability;
    private int currentDurability;

    private void Start()
    {
        currentDurability = durability;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Weapon" && !col.GetComponent<Weapon>().armorPiercing)
        {
            // Each hit costs 1, or 0 for destroyedByArmor weapons, and crushing adds 1. A crushing
            // weapon therefore costs 2, or 1 if it is also destroyedByArmor.
            var damage = 1;

            if (col.GetComponent<Weapon>().destroyedByArmor)
                damage = 0;

            if (col.GetComponent<Weapon>().crushing)
                damage++;

            currentDurability -= damage;

            // Weapons that are destroyedByArmor are removed after 0.025 s. All others are
            // deflected off this shield.
            if (col.GetComponent<Weapon>().destroyedByArmor)
                Destroy(col.gameObject, .025f);
            else
                col.GetComponent<Weapon>().Deflected(transform);

            if (currentDurability <= 0)
            {
                // On breaking, the shield spawns one flying piece for each sprite in the owning
                // Monster's shield list, with each piece facing the way the monster faces, and
                // then disables itself.
                var sprites = GetComponentInParent<SpriteRenderer>().GetComponentInParent<Monster>().shield;
                for (var i = 0; i < sprites.Count; i++)
                {
                    var armorPiece = Instantiate(EffectLibrary.effectLibrary.GetEffectByName("FlyingArmorPiece"),
                        transform.position, Quaternion.identity);
                    armorPiece.GetComponent<ArmorPiece>().sprite = sprites[i];
                    armorPiece.transform.right = GetComponentInParent<SpriteRenderer>().GetComponentInParent<Monster>()
                        .transform.right;
                }

                gameObject.SetActive(false);
            }
        }
    }
}
