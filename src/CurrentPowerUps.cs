/*
 * Singleton tracker of the player's timed power-ups. It keeps three parallel lists that share
 * indices (power-up objects, seconds left and UI icon boxes), so each add or removal touches all
 * three. Adding a power-up that is already listed extends its time. A new one is activated on
 * Herrmann, may first clear the listed attack modifiers, and gets an icon box in the in-game UI.
 * Each frame the timers tick down; an expired entry is deactivated on Herrmann and its icon
 * removed, and the remaining icons are laid out again 16 units apart.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class CurrentPowerUps : MonoBehaviour
{
    /// <summary>
    /// Shared instance, set in Awake; a second copy destroys its own game object.
    /// </summary>
    public static CurrentPowerUps currentPowerUps;

    public GameObject powerUpUIBox;

    /// <summary>
    /// Index i here matches index i of activePowerUpsTimeLeft and uiBoxes.
    /// </summary>
    public List<GameObject> activePowerUps;
    public List<float> activePowerUpsTimeLeft;

    public List<GameObject> uiBoxes;

    void Singelton()
    {
        if (!currentPowerUps)
        {
            currentPowerUps = this;
        }
        else if (currentPowerUps != this)
        {
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        Singelton();
    }

    // Update is called once per frame
    void Update()
    {
        CountdownPowerUps();
    }

    void CountdownPowerUps()
    {
        if (activePowerUps.Count > 0)
        {
            for (int i = 0; i < activePowerUps.Count; i++)
            {
                // Expiry is checked before subtracting, so an entry is removed on the frame after
                // its time reaches zero or below.
                if (activePowerUpsTimeLeft[i] <= 0)
                {
                    Herrmann.herrmann.DeactivatePowerUp(activePowerUps[i].GetComponent<PowerUp>().type);
                    activePowerUpsTimeLeft.RemoveAt(i);
                    activePowerUps.RemoveAt(i);

                    GameObject toDestroy = uiBoxes[i];
                    uiBoxes.RemoveAt(i);
                    Destroy(toDestroy);

                    this.ReorderPowerUpUI();
                }
                else
                {
                    activePowerUpsTimeLeft[i] -= Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Called by AddPowerUp before a new attack modifier is listed; matching entries are dropped
    /// from the three lists and their icons destroyed.
    /// </summary>
    void RemoveAllAttackModifier()
    {
        for (int i = 0; i < activePowerUps.Count; i++)
        {
            if (activePowerUps[i].GetComponent<PowerUp>().attackModifier)
            {
                activePowerUps.RemoveAt(i);
                activePowerUpsTimeLeft.RemoveAt(i);

                GameObject toDestroy = uiBoxes[i];
                uiBoxes.RemoveAt(i);
                Destroy(toDestroy);

                this.ReorderPowerUpUI();
            }

        }
    }


    public void AddPowerUp(GameObject powerUp, float powerUpTime)
    {
        int index = GetPowerUpIndex(powerUp);
        if (index >= 0)
        {
            activePowerUpsTimeLeft[index] += powerUpTime;
        }
        else
        {
            if (powerUp.GetComponent<PowerUp>().attackModifier)
            {
                this.RemoveAllAttackModifier();
            }

            activePowerUps.Add(powerUp);
            activePowerUpsTimeLeft.Add(powerUpTime);
            Herrmann.herrmann.ActivatePowerUp(powerUp.GetComponent<PowerUp>().type);

            GameObject box = Instantiate(this.powerUpUIBox, InGameUI.ui.activePowerUps.transform.position, Quaternion.identity);

            // childCount is read before the new box is parented, so it counts the boxes already
            // shown; the second box starts at x 16.
            int amount = InGameUI.ui.activePowerUps.transform.childCount;

            box.transform.parent = InGameUI.ui.activePowerUps.transform;
            box.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            box.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

            if (amount > 0)
            {
                box.GetComponent<RectTransform>().anchoredPosition = new Vector2(16 * amount, box.GetComponent<RectTransform>().anchoredPosition.y);
            }

            this.uiBoxes.Add(box);
            box.transform.GetChild(0).GetComponent<Image>().sprite = powerUp.GetComponent<PowerUp>().uiIconSmall;
            // Reordering sets each box's x from its list index (0, 16, 32 and so on), so the
            // earlier offset is only provisional.
            ReorderPowerUpUI();
        }
    }

    void ReorderPowerUpUI()
    {
        int counter = 0;
        foreach (GameObject box in this.uiBoxes)
        {
            box.GetComponent<RectTransform>().anchoredPosition = new Vector2(counter, box.GetComponent<RectTransform>().anchoredPosition.y);
            counter += 16;
        }
    }

    /// <summary>
    /// Matches by object identity, so only the same power-up object counts as already active, not
    /// another object of the same type.
    /// </summary>
    int GetPowerUpIndex(GameObject powerUp)
    {
        if (activePowerUps.Count > 0)
        {
            for (int i = 0; i < activePowerUps.Count; i++)
            {
                if (activePowerUps[i].GetComponent<PowerUp>() && activePowerUps[i] == powerUp)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns null when no listed power-up is an attack modifier.
    /// </summary>
    public GameObject GetRandomAttackModifier()
    {
        List<GameObject> attackModifierList = new List<GameObject>();
        for (int i = 0; i < activePowerUps.Count; i++)
        {
            if (activePowerUps[i].GetComponent<PowerUp>().attackModifier)
            {
                attackModifierList.Add(activePowerUps[i]);
            }
        }

        if (attackModifierList.Count > 0)
        {
            return attackModifierList[Random.Range(0, attackModifierList.Count)];
        }

        return null;
    }

    /// <summary>
    /// Returns the first listed power-up of the given type, or null.
    /// </summary>
    public GameObject GetPowerUpByType(PowerUp.powerUpType _type)
    {
        for (int i = 0; i < activePowerUps.Count; i++)
        {		
            if (activePowerUps[i].GetComponent<PowerUp>() && activePowerUps[i].GetComponent<PowerUp>().type == _type)
            {
                return activePowerUps[i];
            }
        }

        return null;
    }
}
