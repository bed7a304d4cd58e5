/*
 * Holds static frame-timing values read across the game. DeltaRealtimeUpdater writes deltaRealtime,
 * its capped form and the reciprocals of Unity's scaled and fixed time steps each frame, so callers
 * can multiply instead of divide.
 */
using UnityEngine;

/// <summary>
/// Provides a 'Time.deltaTime' equivalent that is not affected by Time.timeScale. 
/// The goal of this class is to provide a time delta that is independent of the Time.timeScale
/// So when we time slowing the game down, the other time using mechanics hopefully slow down with it
/// </summary>
public class DeltaRealtime
{
	public static float deltaRealtime = 0.0f;
	public static float deltaRealtimeCapped = 0.0f;		// deltaRealtime that never exceeds 1.0f/30.0f
	public static float inverseDeltaTime = 1.0f;		// 1.0f / Time.deltaTime
	public static float inverseFixedDeltaTime = 1.0f;	// 1.0f / Time.fixedDeltaTime
	
	private float lastTime = 0.0f;
	
	void Awake()
	{
		lastTime = Time.realtimeSinceStartup;
		deltaRealtime = 0.0f;
	}
	
    void Update()
    {
        deltaRealtime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;
		
		// A zero step, as when Time.timeScale is 0 during a pause, gives float.MaxValue instead of
		// a division by zero; for example, a deltaTime of 0.02 gives 50.
		if(Mathf.Abs(Time.deltaTime) > float.Epsilon) {
			inverseDeltaTime = 1.0f / Time.deltaTime;
		} else {
			inverseDeltaTime = float.MaxValue;
		}
		
		if(Mathf.Abs(Time.fixedDeltaTime) > float.Epsilon) {
			inverseFixedDeltaTime = 1.0f / Time.fixedDeltaTime;
		} else {
			inverseFixedDeltaTime = float.MaxValue;
		}
    }
}
