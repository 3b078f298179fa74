/*
 * A score popup shows the message and points and waits a second. It then counts the level's points
 * up to the new total over half a second, waits another second and destroys itself, which raises
 * Finished for any listeners.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Bonus : MonoBehaviour {

    public string message;
    public int points;

    public delegate void BonusFinished();
    public event BonusFinished Finished;

    void Start () {
        GetComponent<Text>().text = message + " + <color=\"#C3365FFF\">" + points + " pt</color>";
        GetComponent<Animation>().Play();
        StartCoroutine(CalculatePoints());
	}

    private IEnumerator CalculatePoints()
    {
        yield return new WaitForSeconds(1f);
        float duration = 0.5f;
        int start = LevelController.level.currentPoints;
        int target = start + points;
        for (float i = 0; i < duration; i += Time.deltaTime)
        {
            float progress = i / duration;
            LevelController.level.SetPoints((int)Mathf.Lerp(start, target, progress));
            yield return null;
        }
        // The loop stops before progress reaches 1, so this sets the exact total; for example, a
        // start of 100 with 50 points ends at 150.
        LevelController.level.SetPoints(target);
   
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (Finished != null)
        {
            Finished();
        }
    }
	

}
