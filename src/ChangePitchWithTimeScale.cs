/*
 * Blends audio pitch between its original value and that value scaled by Time.timeScale. For
 * example, factor 0.5, pitch 1 and timeScale 0.5 give 0.5 + 0.25 = 0.75. It holds the last pitch
 * while paused and restores the original pitch on disable.
 */
using UnityEngine;

public class ChangePitchWithTimeScale : MonoBehaviour
{
	public float timeScaleEffectFactor = 1;
	private float originalPitch = 1;

	void Awake()
	{
		originalPitch = audio.pitch;
	}

	// Update is called once per frame
	void Update () {
		if (PauseGameControl.Paused)
			return;

		audio.pitch = (1 - timeScaleEffectFactor) * originalPitch + originalPitch*Time.timeScale*timeScaleEffectFactor;
	}

	void OnDisable()
	{
		audio.pitch = originalPitch;
	}
}
