/*
 * Keeps one music player: Awake removes any MenuMusic object, registers this instance as the
 * static musicController or destroys a duplicate, and caches the AudioSource. Each play method
 * sets the clip and volume and restarts playback, using a given clip, the schwermann clip or the
 * current level's background music.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	public static MusicController musicController;

	[HideInInspector]
	public AudioSource audioSrc;
	public AudioClip schwermannMusic;

	void Singelton()
	{
		if (!musicController)
		{
			musicController = this;
		}
		else if (musicController != this)
		{
			Destroy(gameObject);
		}
	}

	void Awake()
	{
		Destroy(GameObject.Find("MenuMusic"));
		Singelton();
		audioSrc = GetComponent<AudioSource>();
	}

	// Start is called before the first frame update
	void Start()
	{
	}

	public void StopMusic()
	{
		audioSrc.Stop();
	}

	public void PlayMusic(AudioClip music, float volume = 0.25f)
	{
		audioSrc.clip = music;
		audioSrc.volume = volume;
		audioSrc.Play();
	}

	public void PlaySchwermannMusic(float volume = 0.5f)
	{
		audioSrc.clip = schwermannMusic;
		audioSrc.volume = volume;
		audioSrc.Play();
	}

	public void PlayNormalLevelMusic(float volume = 0.25f)
	{
		audioSrc.clip = LevelController.level.currentLevel.backgroundMusic;
		audioSrc.volume = volume;
		audioSrc.Play();
	}
}
