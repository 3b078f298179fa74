/*
 * Shows a tutorial hint. On start it fills a text label with the configured advice, hides its own
 * button when a player-interaction prefab is assigned, and turns on at most one of eight arrow
 * objects chosen by arrowPosition. Pause spawns that prefab at playerInteractionPosition, gives it
 * a reference back to this hint and pauses the level. Close unpauses, plays the close animation
 * and removes the hint. Start must run before Close, because Close uses the animator cached there.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Advice : MonoBehaviour
{
    public Text textElement;
    public Button adviceButton;

    /// <summary>
    /// Selects which arrow object ShowArrow enables; NONE matches no case, so no arrow is shown.
    /// </summary>
    public enum AdviceArrowPosition
    {
        TOP,
        TOP_RIGHT,
        TOP_LEFT,
        LEFT,
        RIGHT,
        BOTTOM,
        BOTTOM_RIGHT,
        BOTTOM_LEFT,
        NONE
    };

    public AdviceArrowPosition arrowPosition;
    public string adviceText;

    public GameObject playerInteraction;
    public Vector2 playerInteractionPosition;

    //arrow directions
    public GameObject arrowTop;
    public GameObject arrowTopRight;
    public GameObject arrowRight;
    public GameObject arrowBottomRight;
    public GameObject arrowBottomLeft;
    public GameObject arrowLeft;
    public GameObject arrowTopLeft;
    public GameObject arrowBottom;
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        this.anim = GetComponent<Animator>();

        // The hint's own button stays visible only for hints without an interaction prefab.
        if (playerInteraction != null)
        {
            adviceButton.gameObject.SetActive(false);
        }

        this.textElement.text = this.adviceText;
        ShowArrow();
    }

    public void Pause()
    {
        if(playerInteraction != null)
        {
            // The prefab is placed at playerInteractionPosition with z 0 and no rotation, and its
            // PlayerInteraction component is handed this hint.
            GameObject button = Instantiate(playerInteraction, new Vector3(playerInteractionPosition.x, playerInteractionPosition.y), Quaternion.identity);
            button.GetComponent<PlayerInteraction>().advice = this;
        }
        
        LevelController.level.PauseGame();
    }

    public void Unpause()
    {
        LevelController.level.UnpauseGame();
    }

    public void Close()
    {
        this.Unpause();
        this.anim.SetTrigger("close");
        // The 1.5 second delay gives the close animation time to play before the object is
        // destroyed.
        Destroy(this.gameObject, 1.5f);
    }

    /// <summary>
    /// This only switches an arrow on; none are switched off here, so an arrow already active in
    /// the prefab stays on.
    /// </summary>
    void ShowArrow()
    {
        switch (this.arrowPosition)
        {
            case AdviceArrowPosition.TOP:
                this.arrowTop.SetActive(true);
                break;

            case AdviceArrowPosition.TOP_RIGHT:
                this.arrowTopRight.SetActive(true);
                break;

            case AdviceArrowPosition.RIGHT:
                this.arrowRight.SetActive(true);
                break;

            case AdviceArrowPosition.BOTTOM_RIGHT:
                this.arrowBottomRight.SetActive(true);
                break;

            case AdviceArrowPosition.BOTTOM_LEFT:
                this.arrowBottomLeft.SetActive(true);
                break;

            case AdviceArrowPosition.LEFT:
                this.arrowLeft.SetActive(true);
                break;

            case AdviceArrowPosition.TOP_LEFT:
                this.arrowTopLeft.SetActive(true);
                break;

            case AdviceArrowPosition.BOTTOM:
                this.arrowBottom.SetActive(true);
                break;

            default:
                break;
        }
    }

    
}
