/*
 * Holds the data for a purchasable booster; subclasses override the empty Start.
 */
using UnityEngine;

public class Booster : MonoBehaviour
{

    public Sprite icon;
    public int price;
    public string description;

    virtual protected void Start()
    {

    }
}
