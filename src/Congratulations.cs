/*
 * Shows a congratulations overlay and its close button when PlayerData.data.congratz is set.
 * Closing hides both and clears the flag, and two further handlers open external web pages.
 */
using UnityEngine;

public class Congratulations : MonoBehaviour
{

    public GameObject overlay;
    public GameObject closeBtn;

    // Start is called before the first frame update
    void Start()
    {
        if(PlayerData.data.congratz)
        {
            this.overlay.SetActive(true);
            this.closeBtn.SetActive(true);
        }
    }

    public void Close()
    {
        overlay.SetActive(false);
        closeBtn.SetActive(false);
        // Clearing the flag keeps the overlay from reappearing the next time this component
        // starts, for as long as the player data keeps the value.
        PlayerData.data.congratz = false;
    }

    public void VisitGameJolt()
    {
        Application.OpenURL("https://gamejolt.com/games/axeplode/244102");
    }

    public void VisitItchIO()
    {
        Application.OpenURL("https://ralteno.itch.io/axeplode-axtreme-edition");
    }
}
