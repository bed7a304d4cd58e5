/*
 * Holds the mute and volume settings and applies them to the global AudioListener and to the music
 * and ambient controllers under the AudioControllerSingleton object. Each change is saved to
 * PlayerPrefs. Start finds the controllers and replays the saved values through the same setters,
 * so the singleton must already exist. When getPlatform returns 2, the native mute flag is applied
 * last and overrides the saved mute choices.
 */
using UnityEngine;

public class AudioVolumeControl : MonoBehaviour
{
	private const float VOLUME_SCALE = 1.0f;

	public void ToggleMusicMute() { MuteMusic(!muteMusic); }
	public void MuteMusic(bool mute)
	{
		if (musicSource != null)
		{
			// Muting the music turns the ambient controller on in its place, and unmuting turns it
			// off again. Because of the Activated checks, repeating the same value leaves both
			// controllers alone.
			if (mute && musicSource.Activated)
			{
				musicSource.Activated = false;
				if (ambientSource != null)
					ambientSource.Activated = true;
			}
			else if (!mute && !musicSource.Activated)
			{
				musicSource.Activated = true;
				if (ambientSource != null)
					ambientSource.Activated = false;
			}
		}
		// The flag and the saved 1/0 value are updated even when no music controller was found.
		muteMusic = mute;
		int muted = (mute) ? 1 : 0;
		PlayerPrefs.SetInt("MuteMusic", muted);
	}

	public void ToggleAllSoundMute() { MuteAllSound(!muteAllSound); }
	public void MuteAllSound(bool mute)
	{
		muteAllSound = mute;
		if (mute)
		{
			AudioListener.volume = 0.0f;
		}
		else
		{
			// Unmuting restores the last value passed to SetVolume, not 1. For example, after
			// SetVolume(0.4f) the volume returns to 0.4.
			AudioListener.volume = volume * VOLUME_SCALE;
		}
		int muted = (mute) ? 1 : 0;
		PlayerPrefs.SetInt("MuteAllSound", muted);
	}

	float volume = 1.0f;
	public void SetVolume(float volume, bool save)
	{
		this.volume = volume;
		// While all sound is muted, the new volume is only remembered. The listener stays at 0
		// until MuteAllSound(false) applies it.
		if (!muteAllSound)
			AudioListener.volume = volume * VOLUME_SCALE;
		if (save)
			PlayerPrefs.SetFloat("Volume", volume);
	}

	public void SetMusicVolume(float musicVolume)
	{
		PlayerPrefs.SetFloat("MusicVolume", musicVolume);
		if (musicSource != null)
		{
			musicSource.MusicVolume = musicVolume;
		}
	}

	#region Getters
	public float GetVolume() { return volume; }
	public bool GetMuteAllSound() { return muteAllSound; }
	public bool GetMuteMusic() { return muteMusic; }
	#endregion

	private MusicController musicSource;
	private AmbientSoundController ambientSource;
	public string musicSourceTag = "MusicController";
	public string ambientSourceTag = "AmbientConroller";

	private bool muteAllSound;
	private bool muteMusic;

	private static AudioVolumeControl instance;
	public static AudioVolumeControl GetInstance() { return instance; }

	private void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// The tag strings only gate the lookup; the controllers are found by component type under
		// the singleton.
		if (musicSource == null && musicSourceTag != null && musicSourceTag != string.Empty)
			musicSource = AudioControllerSingleton.GetInstance().GetComponentInChildren<MusicController>();

		if (ambientSource == null && ambientSourceTag != null && ambientSourceTag != string.Empty)
			ambientSource = AudioControllerSingleton.GetInstance().GetComponentInChildren<AmbientSoundController>();

		if (PlayerPrefs.HasKey("MuteMusic"))
			MuteMusic(PlayerPrefs.GetInt("MuteMusic") == 1);
		if (PlayerPrefs.HasKey("MuteAllSound"))
			MuteAllSound(PlayerPrefs.GetInt("MuteAllSound") == 1);

		// Saved volume levels are restored only at Deluxe quality, while the mute flags are
		// restored at any quality. Passing save as false avoids writing the value straight back.
		if (Qualities.quality == Quality.Deluxe)
		{
			if (PlayerPrefs.HasKey("Volume"))
				SetVolume(PlayerPrefs.GetFloat("Volume"), false);
			if (PlayerPrefs.HasKey("MusicVolume"))
				SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume"));
		}

		if (nativeJNI.GetInstance().getPlatform() == 2)
		{
			MuteMusic(nativeJNI.GetInstance().isMuteSound());
			MuteAllSound(nativeJNI.GetInstance().isMuteSound());
		}
	}
}
