/*
 * Steps the emitter by capped real time, scaled by one minus timeScale.
 */
using UnityEngine;

public class RealTimeParticles : MonoBehaviour
{
	void Update()
	{
		float stopped = Mathf.Clamp(1.0f - Time.timeScale, 0.0f, 1.0f);
		this.particleEmitter.Simulate(DeltaRealtime.deltaRealtimeCapped * stopped);
	}
}
