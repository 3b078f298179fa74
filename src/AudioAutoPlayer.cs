using UnityEngine;

/// <summary>
/// Plays its clip once when the object starts.
/// </summary>
public class AudioAutoPlayer : MonoBehaviour
{
    public AudioClip clip;

    // Start is called before the first frame update
    void Start()
    {
        AudioPlayer.audioPlayer.PlaySound(clip, 1);
    }
}
