/*
 * Booster that, as soon as it starts, drops a random number of copies of itemToDrop at height
 * 10.5, spread over randomly chosen horizontal ranges, then removes itself one second later.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One horizontal span, in world x coordinates, from which a drop position is picked.
/// </summary>
[System.Serializable]
public class DropRange
{
    public float min;
    public float max;
}

public class AirDropItems : Booster
{
    [Tooltip("Welches Item soll gespawned werden?")]
    public GameObject itemToDrop;
    [Tooltip("Wie viele Items sollen max. gespawned werden. Bleibt der Wert auf 0 wird die exakte Anzahl bei minAmount gespawned")]
    public int maxAmount;
    [Tooltip("Wieviele Items sollen min. gespawned werden")]
    public int minAmount = 1;
    [Tooltip("In welchen Bereichen (x-coordinaten) können die Items gedropped werden?")]
    public List<DropRange> dropAreas;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        this.Drop();
    }


    void Drop()
    {
        int amountToDrop = 0;

        if(maxAmount <= 0)
        {
            amountToDrop = this.minAmount;
        }
        else
        {
            // The integer overload excludes its upper bound, hence the +1: minAmount 1 and
            // maxAmount 3 yield 1, 2 or 3 items.
            amountToDrop = Random.Range(minAmount, maxAmount + 1);
        }

        for (int i = 0; i < amountToDrop; i++)
        {
            float xPosition;
            if (this.dropAreas.Count > 0)
            {
                // Each item first picks a range uniformly, then an x inside it; with no ranges
                // every item lands at x 0.
                DropRange dropRange = dropAreas[Random.Range(0, dropAreas.Count)];
                xPosition = Random.Range(dropRange.min, dropRange.max);
            }
            else
            {
                xPosition = 0;
            }

            GameObject item = Instantiate(this.itemToDrop, new Vector2(xPosition, 10.5f), Quaternion.identity);
        }

        //despawn after drop
        Destroy(this.gameObject, 1f);
    }

}
