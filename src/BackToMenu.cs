/*
 * Button handlers: one loads the scene at build index 1, the other opens an external web page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMenu : MonoBehaviour
{
    public void Back()
    {
        SceneManager.LoadScene(1);
    }

    public void LinkBand()
    {
        Application.OpenURL("https://www.facebook.com/detraktor/");
    }
}
