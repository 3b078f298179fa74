using UnityEngine;

/// <summary>
/// Settings of the whole game that the menu shows, such as the version.
/// </summary>
public class GameSetup : MonoBehaviour
{
    public static GameSetup setup;

    public string version;

    void Singelton()
    {
        if (!setup)
        {
            setup = this;
        }
        else if (setup != this)
        {
            Destroy(gameObject);
        }
    }

    void Awake()
    {
        Singelton();
    }
}
