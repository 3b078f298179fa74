/*
 * Shows the end-of-level rating by chaining bonus checks from Start. A level with no pig touched
 * earns 500 points, then one with no pig lost earns 300, and finally the buttons appear with quit
 * selected. Each bonus spawns a Bonus object, waits for its Finished event to call Continue, waits
 * half a second more, then runs the next step passed in as a callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class LevelRating : MonoBehaviour {
    public GameObject buttons;
    public Button quit;
    public GameObject bonus;
    public Transform bonusPosition;
    /// <summary>
    /// Set by AddBonus, cleared by Continue, and polled by AddBonus each frame.
    /// </summary>
    bool wait;
    
	// Use this for initialization
	void Start () {
        CheckBonus();
	}
	
	// Update is called once per frame
	void Update () {	
	}
    void CheckBonus()
    {
        NoPigTouched();
    }

    void NoPigTouched()
    {
        if (LevelController.level.noPigTouched)
        {
            StartCoroutine(AddBonus(500, "Don't touch my pigs!", NoPigLost));
        }                
        else
        {
            NoPigLost();
        }
    }

    void NoPigLost()
    {
        if (LevelController.level.noPigLost)
        {
            StartCoroutine(AddBonus(300, "No piggies lost!", ShowButtons));            
        }                
        else
        {
            ShowButtons();
        }
    }

    IEnumerator AddBonus(int scorePoints,string message,Action action = null)
    {
        wait = true;
        GameObject currentBonus = Instantiate(bonus, Vector2.zero, Quaternion.identity);
        currentBonus.transform.SetParent(bonusPosition);
        // Placed at the origin of bonusPosition at a tenth of its scale.
        currentBonus.transform.localScale = new Vector2(0.1f,0.1f);
        currentBonus.transform.localPosition = Vector2.zero;
        currentBonus.GetComponent<Bonus>().points = scorePoints;
        currentBonus.GetComponent<Bonus>().message = message;        
        currentBonus.GetComponent<Bonus>().Finished += Continue;
        currentBonus.SetActive(true);
        while (wait)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        if(action != null)
        {
            action();
        }        
    }

    void Continue()
    {
        wait = false;        
    }
    
    void ShowButtons()
    {
        buttons.SetActive(true);
        // Gives keyboard or gamepad navigation a starting button.
        EventSystem.current.SetSelectedGameObject(quit.gameObject);
    }
}
