/*
 * Cross-fades the ambient audio between levels. A level load picks the next clip from the level
 * data and starts a fade-out. Update then lowers the volume to zero, swaps in that clip and raises
 * the volume back to full. Only the first instance to wake reacts to level loads, and nothing
 * fades or plays until Activated is set true.
 */
using UnityEngine;

public class AmbientSoundController : MonoBehaviour {

	enum FadeState {
		None,
		FadeOut,
		FadeIn,
	}

	float volume;
	AudioClip nextClip;
	bool activated;
	PersistantLevelDataManager levelDataManager;
	FadeState fadeState;
	LevelData currentLevelData;
	static AmbientSoundController ambientSoundControllerInstance;
	public float fadeSpeed = 1f;

	public bool Activated {
		get {
			return activated;
		}
		set {
			activated = value;
			// Deactivating queues a fade-out, so reactivating fades from the current volume down
			// to zero before the pending clip starts.
			if (!activated) {
				audio.Stop();
				fadeState = FadeState.FadeOut;
			}
		}
	}

	void Awake() {
		// A second instance returns here without fetching the manager, so its OnLevelWasLoaded
		// guard always returns early.
		if (ambientSoundControllerInstance != null) return;

		levelDataManager = PersistantLevelDataManager.GetInstance();
		ambientSoundControllerInstance = this;
		OnLevelWasLoaded(Application.loadedLevel);
		iPodStateManager.listeners.Add(gameObject);
	}

	void OniPodPlaybackStateChanged(bool iPodPlaying) {
		if (iPodStateManager.iPodOverriding) {
			audio.Stop();
			audio.mute = true;
		}
		else {
			PlayAmbientSound();
			audio.mute = false;
		}
	}

	void PlayAmbientSound() {
		if (activated && !iPodStateManager.iPodOverriding) {
			audio.Play();
		}
	}

	void OnLevelWasLoaded(int levelIndex) {
		if (ambientSoundControllerInstance != this || levelDataManager == null) return;

		currentLevelData = levelDataManager.GetLevelData(levelIndex);
		// With no level data the fade still runs and swaps in a null clip, which silences the
		// ambience.
		if (currentLevelData == null) {
			nextClip = null;
			fadeState = FadeState.FadeOut;
			return;
		}
		nextClip = currentLevelData.ambientSound;
		fadeState = FadeState.FadeOut;
	}

	void Update() {
		if (!activated || fadeState == FadeState.None) return;

		switch (fadeState) {
		case FadeState.FadeIn:
			volume += Time.deltaTime * fadeSpeed;
			if (volume >= 1f) {
				volume = 1f;
				fadeState = FadeState.None;
			}
			break;
		case FadeState.FadeOut:
			volume -= Time.deltaTime * fadeSpeed;
			if (volume <= 0f) {
				volume = 0f;
				// With fadeSpeed 1, a full fade-out takes about one second and the fade-in that
				// follows another second.
				fadeState = FadeState.FadeIn;
				audio.clip = nextClip;
				PlayAmbientSound();
			}
			break;
		}
		audio.volume = volume;
	}
}
