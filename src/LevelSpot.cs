/*
 * A level-select marker. On start it gives the start button input focus, reads the player's saved
 * status for its level and shows the active or inactive sprite. Clicking an active spot sends the
 * player token to it. ShowStartBtn records the chosen level and shows the start button, and
 * HideStartBtn hides it again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelSpot : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public GameObject startButton;
    public GameObject nextLevel;
    public GameObject prevLevel;
    public Sprite inactiveSprite;
    public Sprite activeSprite;
    public Sprite completedSprite;

    public bool active;

    public Level levelToLoad;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        EventSystem.current.SetSelectedGameObject(startButton.gameObject);

        GetActiveState();

        if (active)
            spriteRenderer.sprite = activeSprite;
        else
            spriteRenderer.sprite = inactiveSprite;
    }

    /// <summary>
    /// This only ever sets active to true. A missing status record or a locked level leaves active
    /// at whatever value it already had.
    /// </summary>
    private void GetActiveState()
    {
        var levelStatus = PlayerData.data.GetLevelStatusById(levelToLoad.levelId);

        if (levelStatus != null && levelStatus.unlocked)
            active = true;
    }

    private void OnMouseDown()
    {
        if (active)
            PlayerToken.playerToken.MoveToPositon(gameObject);
    }

    public void ShowStartBtn()
    {
        PlayerData.data.currentLevel = levelToLoad;
        // Endless levels set StartLevel's levelToLoad to 4, and every other level sets it to 3.
        if (levelToLoad.endlessLevel)
            startButton.GetComponent<StartLevel>().levelToLoad = 4;
        else
            startButton.GetComponent<StartLevel>().levelToLoad = 3;

        startButton.SetActive(true);
        // The button is focused after it is activated, because the EventSystem selects the button
        // as it stands at that moment.
        EventSystem.current.SetSelectedGameObject(startButton.gameObject);
    }

    public void HideStartBtn()
    {
        startButton.SetActive(false);
    }
}
