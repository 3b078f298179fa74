using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's HUD: pigs, points, coins, combo, rage bar, wave banner and countdown, the power-up
/// boxes and the booster, game-over and level-completed panels. Numbers are read when a call comes.
/// </summary>
public class InGameUI : MonoBehaviour
{
    public static InGameUI ui;

    public Text pigAmount;
    public Text points;
    public Text coins;
    public Image rageBar;
    public GameObject comboPopup;
    public Transform comboPosition;
    public GameObject waveCountdown;
    public Text waveBanner;
    public Text waveCountdownText;
    public GameObject activePowerUps;
    public GameObject boosterSelection;
    public GameObject gameOverUI;
    public GameObject levelCompletedUI;

    void Singelton()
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
        Singelton();
    }

    void Start()
    {
        UpdateCoins(PlayerData.data.coins);
    }

    public void UpdatePigAmount()
    {
        pigAmount.text = string.Empty + LevelController.level.currentPigAmount;
    }

    public void UpdatePoints()
    {
        points.text = string.Empty + LevelController.level.currentPoints;
    }

    public void UpdateCoins(int amount)
    {
        coins.text = string.Empty + amount;
    }

    public void UpdateRageBar()
    {
        rageBar.fillAmount = LevelController.level.rageBar / LevelController.level.rageBarMax;
    }

    public void RageBarPuls(bool puls)
    {
        rageBar.GetComponent<Animator>().SetBool("puls", puls);
    }

    public void UpdateCombo(int combo)
    {
        // Only a combo above 1 pops up, as "x" and the number, and the popup goes after a second.
        if (combo > 1)
        {
            GameObject popup = Instantiate(comboPopup, comboPosition.position, Quaternion.identity);
            popup.transform.SetParent(comboPosition);
            popup.GetComponent<ComboUI>().comboNumer = combo;
            Destroy(popup, 1f);
        }
    }

    public void ShowWaveCountdown()
    {
        waveCountdown.SetActive(true);
    }

    public void HideWaveCountdown()
    {
        waveCountdown.SetActive(false);
    }

    public void UpdateWaveBanner(string text)
    {
        waveBanner.text = text;
    }

    public void UpdateWaveCountdown(string text)
    {
        waveCountdownText.text = text;
    }

    public void ShowBoosterSelection()
    {
        // SelectBooster rolls its offers when the panel is enabled.
        boosterSelection.SetActive(true);
    }

    public void ShowGameOverUI()
    {
        gameOverUI.SetActive(true);
    }

    public void ShowLevelCompletedUI()
    {
        levelCompletedUI.SetActive(true);
    }
}
