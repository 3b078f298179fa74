/*
 * Keeps one static AudioPlayer that plays each sound by spawning a copy of the audioController
 * prefab; that copy's AudioController plays the clip and then removes itself.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public static AudioPlayer audioPlayer;
    public GameObject audioController;

    void Singelton()
    {
        if (!audioPlayer)
        {
            audioPlayer = this;
        }
        else if (audioPlayer != this)
        {
            Destroy(gameObject);
        }
    }

    private void Awake()
    {
        Singelton();
    }

    public void PlaySound(AudioClip clip, float volume = 1)
    { 
            GameObject currentAudioPlayer;
            // A fresh instance for each call lets sounds overlap.
            currentAudioPlayer = Instantiate(audioController, transform.position, Quaternion.identity);
            currentAudioPlayer.GetComponent<AudioController>().Play(clip, volume);
        
        
    }
}
