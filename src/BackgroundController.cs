/*
 * Keeps one static BackgroundController that holds sky-change requests. DarkenSky and BrightenSky
 * each set one flag and clear the other, and StopBrightenSky clears brightening and raises reset.
 * This code only sets the flags and stores the two colors.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    public static BackgroundController backgroundController;

    public Color darkSky;
    public bool darkenSky;

    public Color brightSky;
    public bool brightenSky;

    public bool reset;

    void Singelton()
    {
        if (!backgroundController)
        {
            backgroundController = this;
        }
        else if (backgroundController != this)
        {
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        Singelton();
    }

    public void DarkenSky()
    {
        darkenSky = true;
        brightenSky = false;
    }

    public void BrightenSky()
    {
        brightenSky = true;
        darkenSky = false;
    }

    public void StopBrightenSky()
    {
        brightenSky = false;
        reset = true;
    }
}
