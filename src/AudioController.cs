/*
 * Plays a clip at the given volume on the attached AudioSource, then destroys its own GameObject
 * once the clip's length has passed.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{

    AudioSource audioSrc;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Play(AudioClip currentClip, float volume = 1)
    {
         
        audioSrc = GetComponent<AudioSource>();
        audioSrc.clip = currentClip;
        audioSrc.volume = volume;

        audioSrc.Play();

        Destroy(gameObject, audioSrc.clip.length);
    }
}
