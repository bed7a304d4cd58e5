/*
 * Pauses by setting Time.timeScale to 0, and optionally pausing AudioListener, behind a static
 * counter shared by every caller. Only the first pause and the matching last unpause change time
 * or sound; calls in between just move the count. The time scale in force at the first pause is
 * remembered and restored at the end.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles pausing the game (timescale and audio pausing) with a ..doubly nested pause counter.. so that stuff gets paused in the final unpause.
/// Notes: * This can cause latent issues where two processes pause the game and both don't expect it to be paused but actually it is because 
/// the other process did it without them knowing - since this can cause UI to remain expunged.
/// </summary>
public class PauseGameControl : MonoBehaviour
{
	static int pauseCounter = 0;
	static float timeScaleWhenPaused = 1.0f;
	static bool audioPaused = false;
	/// <summary>
	/// Set by OnApplicationFocus and consumed by the next Update, which re-applies the stored audio
	/// pause state.
	/// </summary>
	static bool regainedFocus = false;
	
    public static bool GetAudioPaused() {
        return audioPaused;
    }
	
	// on awake unpause in case we came from an unclean state
	public void Awake() {
		Time.timeScale = 1.0f;
		pauseCounter = 0;
		AudioListener.pause = audioPaused = false;
	}

    public static bool Paused {
        get {
            return pauseCounter>0;
        }
    }

    public void Pause(bool pause, bool pauseSound) {
        PauseStatic(pause, pauseSound);
    }

	public static void PauseStatic( bool pause, bool pauseSound)
    {
		bool oldPauseState = Paused;
        if (pause) {
            pauseCounter++;
        } else if (pauseCounter > 0) {
            pauseCounter--;
        }


        // For example, Pause, Pause, Unpause leaves the count at 1 and the game paused, and the
        // second Unpause restores the scale. pauseSound is read only on the first pause, while the
        // final unpause always resumes audio.
        if (pauseCounter > 0 && oldPauseState == false) {
            timeScaleWhenPaused = Time.timeScale;
            Time.timeScale = 0.0f;

            if (pauseSound) {
                AudioListener.pause = audioPaused = true;
            }
        } else if (pauseCounter <= 0 && oldPauseState == true) {
            Time.timeScale = timeScaleWhenPaused;
            AudioListener.pause = audioPaused = false;
        }
    }
	
	public void SetTimeScaleWhenPaused(float newTimeScaleWhenPaused) {
		SetTimeScaleWhenPausedStatic(newTimeScaleWhenPaused);
	}
	
	/// <summary>
	/// Changes the scale restored at the last unpause; for example, pausing during 0.5 slow motion
	/// and then setting 1.0 resumes at normal speed.
	/// </summary>
	public static void SetTimeScaleWhenPausedStatic(float newTimeScaleWhenPaused) {
		timeScaleWhenPaused = newTimeScaleWhenPaused;
	}
	
	void Update() {
		if(regainedFocus) {
			regainedFocus = false;
			AudioListener.pause = audioPaused;
		}
		
		if(Paused) {
			List<InputData> listInputData = InputManager.inputData;
			for(int j=0;j<listInputData.Count;j++) {
				// While paused, every input record is marked processed each frame, so input code
				// that skips processed entries ignores it.
				listInputData[j].processed = true;		// set all input data to processed so other input systems dont get ahold of it
			}
		}
	}
	
	// quite legacy but needed for game ui and unity play/done buttons

    public void Pause() {
        PauseStatic();
    }

    public static void PauseStatic() {
        PauseStatic(true, true);
    }

    public void Pause(bool pauseSound) {
        PauseStatic(pauseSound);
    }

    public static void PauseStatic(bool pauseSound) {
        PauseStatic(true, pauseSound);
    }

    public void Unpause() {
        UnpauseStatic();
    }

    public static void UnpauseStatic() {
        PauseStatic(false, true);
    }
	
	// when we get focus ensure we are audiopaused or notaudio paused as needed
	void OnApplicationFocus(bool focus) {
		regainedFocus = focus;
	}
}
