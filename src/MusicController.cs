/*
 * Keeps one persistent music player that picks a theme per scene and crossfades, cuts or queues
 * tracks. It also plays one-shot stingers over muted music. Calls set a pending clip and a fade
 * state, sometimes through a delayed Invoke. Update then advances fadeScale each frame and applies
 * it through SetMusicVolume. When nothing is playing, Update also restarts the default track if
 * auto-start is allowed. Most public calls run CancelInvoke first, so they drop any pending
 * delayed fade, cut or resume.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicController : MonoBehaviour
{
	private const float MUSIC_VOLUME_SCALE = 1f;
	
	/// <summary>
	/// Set by the first Awake; any later copy destroys itself immediately.
	/// </summary>
	static MusicController musicControllerInstance = null;
	
	public AudioClip defaultTrack;
	public AudioSource musicSource;
	
	public AudioSource oneShotSoundSource;
	
	public float fadeInLength;
	public float fadeOutLength = 5f;
	public float startLevelFadeOutDelay = 10f;
	private bool musicMuted;
	
	/// <summary>
	/// Setting this always clears the leaderboards flag. Setting false stops the music, and Update
	/// then does nothing, which freezes any fade in progress.
	/// </summary>
	public bool Activated
	{
		get { return activated; }
		set 
		{ 
			activated = value;
			leaderboardsActivated = false;
			if(!activated)
			{
				musicSource.Stop();		
			}
		if(oneShotSoundSource != null)
		{
			oneShotSoundSource.ignoreListenerVolume = activated;
		}
		}
	}
	
	public float MusicVolume
	{
		set 
		{ 
			musicVolume = value;
			SetMusicVolume();
		}
	}
	
	/// <summary>
	/// Clips listed here may play even while Activated is false; see CanPlayMusic.
	/// </summary>
	public AudioClip[] ignoreActivatedClips;
	
	private List<AudioClip> ignoreActivatedList = new List<AudioClip>(5);
	
	private bool activated = true;
	private float internalFadeInLength;
	private float internalFadeOutLength;
		
	private bool loopNext = true;
	
	private float musicVolume = 1f;
	/// <summary>
	/// Volume multiplier from 0 to 1 that the fade methods drive.
	/// </summary>
	private float fadeScale = 1f;
	/// <summary>
	/// Pending clip, consumed and set back to null by CutToNextTrack or the first branch of
	/// FadeInNextTrack.
	/// </summary>
	private AudioClip nextTrack;
	/// <summary>
	/// Fade-in length used for the next fade only, then reset to fadeInLength. Its initial value is
	/// 0, so a fade-in before any reset completes in one frame.
	/// </summary>
	private float nextInternalFadeInLength;
	private bool autoStartDefaultTrack = true;
	
	private LevelData currentLevelData;
	
	private FadeState fadeState;
	
	private PersistantLevelDataManager levelDataManager;
	
	private bool leaderboardsActivated = false;
	
	private enum FadeState
	{
		None,
		FadeOut,
		FadeIn,
		FadeOutIn
	}
	
	void OnEnable()
	{
		
	}
	
	void Awake()
	{
		if(musicControllerInstance == null)
		{
			if(ignoreActivatedClips != null && ignoreActivatedClips.Length > 0)
			{
				ignoreActivatedList.AddRange(ignoreActivatedClips);
			}
			
			if(musicSource == null)
			{
				// Falls back to the AudioSource on this GameObject.
				musicSource = audio;
			}
			
			if(defaultTrack != null)
			{
				musicSource.clip = defaultTrack;
				PlayMusic();
			}
			
			levelDataManager = PersistantLevelDataManager.GetInstance();
			
			internalFadeInLength = fadeInLength;
			internalFadeOutLength = fadeOutLength;
		
			iPodStateManager.listeners.Add(gameObject);
		
			musicControllerInstance = this;
			InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
			// Both sources ignore the listener volume, so only the volumes set in SetMusicVolume
			// apply.
			musicSource.ignoreListenerVolume = oneShotSoundSource.ignoreListenerVolume = true;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OniPodPlaybackStateChanged(bool iPodPlaying)
	{
		// External playback overrides game music: both sources are muted and the music stops. When
		// the override ends, music restarts and is unmuted.
		if(iPodStateManager.iPodOverriding)
		{
			musicSource.Stop();
			musicSource.mute = true;
			oneShotSoundSource.mute = true;
		}
		else
		{
			PlayMusic();
			UnMuteMusic();
			oneShotSoundSource.mute = false;
		}
	}
	
	private bool CanPlayMusic()
	{
		// A clip may play if the controller is active or the clip is listed in
		// ignoreActivatedClips, and never while external playback overrides.
		return ((activated || ignoreActivatedList.Contains(musicSource.clip))  && !iPodStateManager.iPodOverriding);
	}
	
	private bool CanPlayOneShotMusic()
	{
		return ((activated || ignoreActivatedList.Contains(oneShotSoundSource.clip))  && !iPodStateManager.iPodOverriding);
	}
	
	private void PlayMusic()
	{
		if(CanPlayMusic())
		{
			musicSource.Play();
		}
	}
	
	void OnPostLoad()
	{
		int levelIndex = Application.loadedLevel;
		
		// Copies destroyed in Awake are skipped here.
		if(musicControllerInstance == this)
		{
			autoStartDefaultTrack = true;
			leaderboardsActivated = false;
			
			// The same scene was loaded again, so the level data is kept rather than fetched
			// again.
			if(currentLevelData != null && currentLevelData.SceneIndex == levelIndex)
			{
				autoStartDefaultTrack = true;
				if(defaultTrack != musicSource.clip && musicSource.isPlaying)
					FadeInNewTrackDelayed(nextTrack, startLevelFadeOutDelay, true);
				return;
			}
			
			currentLevelData = levelDataManager.GetLevelData(levelIndex);
			
			if(currentLevelData == null)
			{
				defaultTrack = null;
				autoStartDefaultTrack = false;
				return;
			}
			
			defaultTrack = currentLevelData.themeMusicLoop;
			nextTrack = defaultTrack;
			
			// A nonzero musicPlayTime starts the theme, by crossfade if other music is playing or
			// by cut if nothing is. A positive value also schedules a fade-out. For example, with
			// delay 10 and musicPlayTime 30, FadeOut runs 40 seconds after load.
			if(nextTrack != null && currentLevelData.musicPlayTime != 0f)
			{
				if(nextTrack != musicSource.clip && musicSource.isPlaying)
					FadeInNewTrackDelayed(nextTrack, startLevelFadeOutDelay, true);
				else if(!musicSource.isPlaying)
					CutToNewTrack(nextTrack, true);
				
				if(currentLevelData.musicPlayTime > 0f)
					Invoke("FadeOut", startLevelFadeOutDelay + currentLevelData.musicPlayTime);
			}
			else if(musicSource.clip != nextTrack || currentLevelData.fadeOnStartIfDefaultTrackPlaying)
			{
				Invoke("FadeOut", startLevelFadeOutDelay);
				autoStartDefaultTrack = true;
			}
			else
			{
				autoStartDefaultTrack = false;
			}
		}
	}
	
	public void ResetDefaultTrackFromLevelData()
	{
		defaultTrack = currentLevelData.themeMusicLoop;
	}
	
	public void PlayDefaultTrack()
	{
		CutToNewTrack(defaultTrack, true);
	}
	public void FadeInDefaultTrackImediate()
	{
		// Clearing the clip makes FadeInNextTrack take its start-from-silence branch.
		fadeScale = 0f;
		musicSource.Stop();
		musicSource.clip = null;
		FadeInNewTrack(defaultTrack, true);
	}
	
	public void SetDefaultTrack(AudioClip newTrack)
	{
		defaultTrack = newTrack;
	}
	
	public void FadeInDefaultTrack()
	{
		FadeInNewTrack(defaultTrack, true);
	}
	
	/// <summary>
	/// The music keeps playing muted underneath the one-shot. ResumeTrack is scheduled for the
	/// clip's length, and resumeFadeLength becomes that resume's fade-in time.
	/// </summary>
	public void StopAndPlayOneShot(AudioClip newTrack, float resumeFadeLength)
	{
		MuteMusic();
		CancelInvoke();
		
		oneShotSoundSource.clip = newTrack;
		oneShotSoundSource.Play();
		SetMusicVolume ();
		this.nextInternalFadeInLength = resumeFadeLength;
		Invoke("ResumeTrack", newTrack.length);
	}
	
	private void MuteMusic()
	{
		musicMuted = true;
		musicSource.mute = true;
	}
	
	private void UnMuteMusic()
	{
		musicMuted = false;
		musicSource.mute = musicMuted || iPodStateManager.iPodOverriding;
	}
	
	/// <summary>
	/// Music resumes from its current position, fading up from 0.
	/// </summary>
	public void ResumeTrack()
	{
		fadeState = FadeState.FadeIn;
		fadeScale = 0f;
		SetMusicVolume();
		UnMuteMusic();
		internalFadeInLength = nextInternalFadeInLength;
		nextInternalFadeInLength = fadeInLength;
	}
	
	public void FadeInNewTrackDelayed(AudioClip newTrack, float delay, bool loop)
	{
		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;
		Invoke("FadeInNextTrack", delay);
	}
	
	public void FadeInNewTrack(AudioClip newTrack, bool loop)
	{
		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;
		FadeInNextTrack();
	}
	
	private void FadeInNextTrack()
	{
		CancelInvoke();
		
		// If nothing is playing, the new clip starts at scale 0 and fades in. If a different clip
		// is playing, Update fades it out and then cuts to nextTrack. If the same clip is playing,
		// only its loop flag is updated.
		if(musicSource.clip == null || !musicSource.isPlaying)
		{
			musicSource.clip = nextTrack;
			musicSource.loop = loopNext;
			PlayMusic();
			fadeState = FadeState.FadeIn;
			fadeScale = 0f;

			nextTrack = null;
		}
		else if(musicSource.clip != nextTrack)
		{
			fadeState = FadeState.FadeOutIn;
		}
		else if(musicSource.loop != loopNext)
		{
			musicSource.loop = loopNext;
		}
		
		internalFadeInLength = nextInternalFadeInLength;
		nextInternalFadeInLength = fadeInLength;
		internalFadeOutLength = fadeOutLength;
		
	}
	
	public void CutToNewTrack(AudioClip newTrack, bool loop)
	{
		CutToNewTrack(newTrack, loop, false);
	}
	public void CutToNewTrack(AudioClip newTrack, bool loop, bool ignoreIfTrackIsAlreadyPlaying)
	{
		// This skips the cut only when the flag is set, the clip is the same, and the music is not
		// muted.
		if(newTrack == musicSource.clip && !musicMuted && ignoreIfTrackIsAlreadyPlaying)
			return;
		
		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;
		CutToNextTrack();
	}
	
	private void CutToNextTrack()
	{
		musicSource.Stop();
		// A null nextTrack just stops the music.
		if(nextTrack != null)
		{
			UnMuteMusic();
			musicSource.clip = nextTrack;
			musicSource.loop = loopNext;
			PlayMusic();
			fadeScale = 1f;
			fadeState = FadeState.None;
			SetMusicVolume();
			nextTrack = null;
		}
	}
	
	public void FadeIn(AudioClip newTrack)
	{
		fadeState = FadeState.FadeIn;
		musicSource.Stop();	
		
		internalFadeInLength = nextInternalFadeInLength;
		nextInternalFadeInLength = fadeInLength;
		
		if(newTrack != null)
		{
			musicSource.clip = newTrack;
			musicSource.loop = loopNext;
			PlayMusic();
			fadeScale = 0f;
		}
	}
	
	public void LeaderboardsActivated(bool leaderboardsActive)
	{
		leaderboardsActivated = leaderboardsActive;
	}
	
	public void AutoStartDefaultTrack(bool autoStart)
	{
		autoStartDefaultTrack = autoStart;
	}
	
	public void FadeOut()
	{
		fadeState = FadeState.FadeOut;
		nextTrack = null;
		
		internalFadeOutLength = fadeOutLength;
	}
	
	public void FadeInDefaultTrackEndOfLoop(float fadeLegnth)
	{
		// The switch is timed to the current clip's end. For example, a 30 s clip at time 12 fires
		// after 18 s; if nothing is playing, it fires immediately.
		nextTrack = defaultTrack;
		loopNext = true;
		nextInternalFadeInLength = fadeLegnth;
		
		float timeToFadeIn = 0f;
		
		if (musicSource.clip != null && musicSource.isPlaying) {
			timeToFadeIn = musicSource.clip.length - musicSource.time;
		}
		
		Invoke("FadeInDefaultTrackImediate", timeToFadeIn);
	}
	public void CutToDefaultTrackEndOfLoop()
	{
		nextTrack = defaultTrack;
		loopNext = true;
		
		float timeToCut = 0f;
		
		if (musicSource.clip != null && musicSource.isPlaying) {
			timeToCut = musicSource.clip.length - musicSource.time;
		}
		
		Invoke("PlayDefaultTrack", timeToCut);
	}

	public void CutToNewTrackEndOfLoop (AudioClip newTrack, bool loop)
	{
		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;
		
		float timeToCut = 0f;
		
		// While music is muted for a one-shot, the wait is measured against the one-shot instead.
		if (musicSource.clip != null && musicSource.isPlaying && !musicMuted) {
			timeToCut = musicSource.clip.length - musicSource.time;
		} else if (oneShotSoundSource.clip != null && oneShotSoundSource.isPlaying) {
			timeToCut = oneShotSoundSource.clip.length - oneShotSoundSource.time;
		}
		Invoke("CutToNextTrack", timeToCut);
	}
	
	void Update()
	{
		// Pausing freezes fades and auto-start.
		if(PauseGameControl.Paused || !activated)
			return;
		
		// When the fade-out finishes, InternalFadeOut stops and clears the clip. CutToNextTrack
		// then starts nextTrack at full scale, so the FadeIn block below completes in the same
		// frame.
		if(fadeState == FadeState.FadeOutIn)
		{			
			if(InternalFadeOut())
			{
				CutToNextTrack();
				fadeState = FadeState.FadeIn;
			}
			
			SetMusicVolume();
		}
		
		if(fadeState == FadeState.FadeOut)
		{
			if(InternalFadeOut())
			{
				fadeState = FadeState.None;
				
				if(autoStartDefaultTrack && !leaderboardsActivated)
				{
					FadeInDefaultTrack();
				}
			}
			SetMusicVolume();
		}
		
		if(fadeState == FadeState.FadeIn)
		{
			if(InternalFadeIn())
			{
				fadeState = FadeState.None;
			}
			SetMusicVolume();
		}
		
		// Restarts the default track when silence falls, unless a cut to a pending track is
		// already scheduled.
		if(!musicSource.isPlaying && defaultTrack != null && autoStartDefaultTrack && !leaderboardsActivated)
		{
			if(nextTrack == null || !IsInvoking("CutToNextTrack"))
			{
				FadeInDefaultTrack();
			}
		}
		
	}
	
	void SetMusicVolume()
	{
		// For example, fadeScale 0.5 and musicVolume 0.8 give 0.4.
		musicSource.volume = fadeScale * musicVolume * MUSIC_VOLUME_SCALE;
		
		float oneShotVol = fadeScale * musicVolume * MUSIC_VOLUME_SCALE;
		
		// While inactive, a permitted one-shot uses the global volume setting instead of the fade
		// scale.
		if(!Activated && CanPlayOneShotMusic())
		{
			//Stop and play oneShot - e.g. caught S/jingle.ogg
			oneShotVol = AudioVolumeControl.GetInstance().GetVolume();
		}
		
		oneShotSoundSource.volume = oneShotVol;
		
	}
	
	bool InternalFadeIn()
	{
		if(internalFadeInLength > 0f)
		{
			// For example, a length of 2 s and a 0.5 s frame add 0.25, so the fade finishes after
			// 4 frames.
			fadeScale += Time.deltaTime / internalFadeInLength;
		}
		else
		{
			fadeScale = 1f;
		}
		
		if(fadeScale >= 1f)
		{
			fadeScale = 1f;
			
			return true;
		}
		
		return false;
	}
	
	bool InternalFadeOut()
	{
		if(internalFadeOutLength > 0f)
		{
			fadeScale -= Time.deltaTime / internalFadeOutLength;
		}
		else
		{
			fadeScale = 0f;
		}
		
		
		if(fadeScale <= 0f)
		{
			// The scale is reset to 1 after stopping, so the next track starts at full volume
			// unless a fade-in sets it to 0.
			fadeScale = 1f;
			
			musicSource.Stop();
			musicSource.clip = null;
			
			return true;
		}
		return false;
	}
	
}
