/*
 * Runs the world map interface as a single instance. On start it places the player token on the
 * spot whose level matches the saved current level and shows the saved coin count. Escape returns
 * to scene index 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WorldMapUI : MonoBehaviour
{
    public static WorldMapUI ui;
    public Text coins;
    public List<GameObject> levelSpots;
    public GameObject playerToken;
    void Singleton()
    {
        if (!ui)
        {
            ui = this;
        }
        else if (ui != this)
        {
            Destroy(gameObject);
        }
    }
    void Awake()
    {
        Singleton();
    }
    // Use this for initialization
    void Start()
    {
        PositionPlayerToken();
        UpdateCoins();
    }

    void PositionPlayerToken() {
        for (int i = 0; i < levelSpots.Count; i++) {
            // Compares level references directly; if several spots match, the last one in the list
            // decides the position.
            if (levelSpots[i].GetComponent<LevelSpot>().levelToLoad == PlayerData.data.currentLevel) {
                
                playerToken.transform.position = levelSpots[i].GetComponent<LevelSpot>().transform.position;
            }
        }
    }
    void UpdateCoins()
    {
        // Concatenating with string.Empty turns the coin count into the label's text.
        coins.text = string.Empty + PlayerData.data.coins;
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(1);
        }
    }
}
