/*
 * Finds the launch velocity that reaches a target in a given time under Physics.gravity, and
 * samples that arc at even times.
 */
using UnityEngine;

public class TrajectoryCalculator : MonoBehaviour 
{
	public static Vector3 GetLaunchVelocity(Vector3 launchLocation, Vector3 target, float flightTime)
	{
		Vector3 displacment = target - launchLocation;

		if(flightTime <= 0.0f)
		{
			Debug.LogError("TrajectoryCalculator::GetLaunchVelocity() flightTime is <= 0");
			return displacment;
		}
		
		Vector3 gravity = Physics.gravity;
		
		// From d = v·t + ½g·t²: with d (0,0,10), t 2 and g (0,-9.81,0), v is (0,9.81,5).
		return (displacment / flightTime) - (gravity * flightTime * 0.5f);
	}
	
	
	
	public static void GetPointsOnTrajectory(Vector3 launchVelocity, float flightTime, ref Vector3[] points)
	{
		if(points.Length < 2)
		{
			Debug.LogError("TrajectoryCalculator::GetPointsOnTrajectory() points.Length must be at least 2");
			return;
		}

		float currentTime = 0.0f;
		int numPoints = points.Length;
		// n points give n−1 steps from time 0 to flightTime; each point is an offset from the
		// launch point.
		float timeInterval = flightTime / (numPoints - 1);

		Vector3 gravity = Physics.gravity;

		for (int i = 0; i < points.Length; ++i) 
		{
			points[i] = (launchVelocity * currentTime) + (gravity * currentTime * currentTime * 0.5f);

			currentTime += timeInterval;
		}
	}
}
