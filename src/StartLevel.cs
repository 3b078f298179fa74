/*
 * Loads the scene whose build index is levelToLoad when LoadLevel is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartLevel : MonoBehaviour
{

    public int levelToLoad;
    void Start()
    {

    }

    void Update()
    {

    }

    public void LoadLevel()
    {
        SceneManager.LoadScene(levelToLoad);
    }
}
