/*
 * Loading screen that switches to the scene at sceneToLoadIndex after loadingTime seconds, or at
 * once when clicked if skipable is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Loading : MonoBehaviour
{
    public float loadingTime;
    public int sceneToLoadIndex;
    public bool skipable;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadLevel());
    }

    IEnumerator LoadLevel()
    {
        yield return new WaitForSeconds(loadingTime);
        SceneManager.LoadScene(sceneToLoadIndex);
    }

    /// <summary>
    /// Unity sends OnMouseDown only when the object has a collider and the click lands on it.
    /// </summary>
    void OnMouseDown()
    {
        if (skipable)
        {
            SceneManager.LoadScene(sceneToLoadIndex);
        }
    }
}
