/*
 * Scene-placed triggers that ask the shared MusicController for cues: a stinger or intro, a track
 * queued at the end of the current one, a new default loop, or a fade-out. Start must run before
 * any cue.
 */
using UnityEngine;

public class MusicCue : MonoBehaviour {
	public AudioClip musicIntro;	
	public bool oneShotIntro;
	public AudioClip musicIntro2;	
	public AudioClip musicLoop;	
	
	private MusicController musicController;	

	// Theme Music
	public AudioClip themeMusicLeadIn;
	public AudioClip themeMusicLoop;	
	
	
	// Use this for initialization
	public void Start () {
		musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MusicController>();
	}
	
	public void WorldCompleteMusic ()
	{		
		// The lead-in plays as a one-shot over muted music.
		if(themeMusicLeadIn != null)
			musicController.StopAndPlayOneShot(themeMusicLeadIn, 0f);
		
		// Because the music is muted, the cut waits for the lead-in to end. CancelInvoke inside
		// the call also drops the one-shot's scheduled resume, and the cut unmutes the music
		// itself.
		if(themeMusicLoop != null)
			musicController.CutToNewTrackEndOfLoop(themeMusicLoop, true);
		
		// Disabling auto-start keeps Update from replacing the loop with the default track.
		musicController.AutoStartDefaultTrack(false);
		
	}
	
	public void FadeMusic()
	{
		musicController.FadeOut();		
		musicController.AutoStartDefaultTrack(false);
	}
	
	public void TriggerMusicCue ()
	{		
		if(musicIntro != null)
		{
			if(oneShotIntro)
				musicController.StopAndPlayOneShot(musicIntro, 0f);
			else
				musicController.CutToNewTrack(musicIntro, false);
		}
		
		
		if(musicIntro2 != null)
		{
			// Queued to start when the intro ends.
			musicController.CutToNewTrackEndOfLoop(musicIntro2, false);
		}
		
		if(musicLoop != null)
		{
			// Once intro playback stops, Update fades this loop in because auto-start is enabled
			// below.
			musicController.SetDefaultTrack(musicLoop);
		}
		
		musicController.AutoStartDefaultTrack(true);
	}
	
	public void ResetDefaultMusicTrack ()
	{		
		// This needs level data loaded for the scene by the music controller's post-load step.
		musicController.ResetDefaultTrackFromLevelData();
		musicController.FadeInDefaultTrack();
	}
	
	public void CutToNewTrackEndOfLoop(AudioClip newTrack, bool loop)
	{
		musicController.CutToNewTrackEndOfLoop(newTrack, loop);
	}

}
