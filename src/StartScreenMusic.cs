/*
 * Plays the menu music through the shared MusicController, finding its collaborators once on first
 * use.
 */
using UnityEngine;

public class StartScreenMusic : MonoBehaviour
{
	public AudioClip menuMusic;
    private MusicController musicController;
	private PlaySound playSound;

	private bool initialised = false;

	void Initialise()
	{
		// The lookups run once, and later calls reuse the cached PlaySound and MusicController.
		if( !initialised )
		{
			initialised = true;
			playSound = GetComponent<PlaySound>();

	        Component audioController = AudioControllerSingleton.GetInstance();
	        musicController = audioController.GetComponentInChildren<MusicController>();
		}
	}	
	
	public void PlayMenuMusic()
	{
		Initialise();
		
		musicController.CutToNewTrack( menuMusic, true, true );
		playSound.PlayAudioSourceDefault();
		musicController.AutoStartDefaultTrack( true );
	}
}
