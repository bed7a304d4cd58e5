/*
 * Writes DeltaRealtime.deltaRealtime each frame from Time.realtimeSinceStartup, so the value
 * ignores Time.timeScale, and the reciprocals of the scaled and fixed time steps. Level loads and
 * re-enabling force one zero delta, which keeps the stall of loading out of the value.
 */
using UnityEngine;

/// <summary>
/// Provides a 'Time.deltaTime' equivalent that is not affected by Time.timeScale. 
/// The goal of this class is to provide a time delta that is independent of the Time.timeScale
/// So when we time slowing the game down, the other time using mechanics hopefully slow down with it
/// </summary>
public class DeltaRealtimeUpdater : MonoBehaviour
{
	// cap at a framerate of 30fps
	private const float cappedRealtDeltaMax = 0.0333f;	
	
	// this long frame detection is pretty clunky at the moment, but I think this could potentially be a large
	// concern. So we attempt to cap the realtime deltas. this is the detection and last delta code below.
	private float lastTime = 0.0f;
	/// <summary>
	/// When true, the next Update reports zero instead of the gap since lastTime.
	/// </summary>
	private bool wasLongFrame = false;
	
    void Start()
    {
		wasLongFrame = true;
		lastTime = 0.0f;
		DeltaRealtime.deltaRealtime = 0.0f;
    }
	
	void OnLevelWasLoaded(int levelIndex) {
		wasLongFrame = true; // hack, no delta realtime for one frame ;)
		DeltaRealtime.deltaRealtime = 0.0f;
	}
	
	void OnEnable() {
		wasLongFrame = true; // hack, no delta realtime for one frame ;)
		DeltaRealtime.deltaRealtime = 0.0f;
	}
	
	void OnDisable() {
		DeltaRealtime.deltaRealtime = 0.0f;
	}

    void Update()
    {
		// The reciprocals of the scaled and fixed time steps, float.MaxValue while a step is zero.
		DeltaRealtime.inverseDeltaTime = Mathf.Abs(Time.deltaTime) > float.Epsilon ? 1.0f / Time.deltaTime : float.MaxValue;
		DeltaRealtime.inverseFixedDeltaTime = Mathf.Abs(Time.fixedDeltaTime) > float.Epsilon ? 1.0f / Time.fixedDeltaTime : float.MaxValue;
		
		// If the clock reads earlier than lastTime, the frame is skipped and lastTime is kept, so
		// no negative delta is published.
		if(Time.realtimeSinceStartup < lastTime) return; // hack, no delta realtime for one frame ;)
        if(wasLongFrame) {
			wasLongFrame = false;
			DeltaRealtime.deltaRealtime = 0.0f;
		} else {
            // update deltas
			DeltaRealtime.deltaRealtime = Time.realtimeSinceStartup - lastTime;
            // Capped at 0.0333 s: a 0.1 s frame gives deltaRealtime 0.1 and deltaRealtimeCapped
            // 0.0333, while a long-frame skip leaves the capped value at its previous figure.
            DeltaRealtime.deltaRealtimeCapped = Mathf.Min(DeltaRealtime.deltaRealtime, cappedRealtDeltaMax);
		}
        lastTime = Time.realtimeSinceStartup;
    }
}
