/*
 * Coroutines that move, or move and rotate, a transform to a target over a given time, in local or
 * world space.
 */
using UnityEngine;
using System.Collections;

public static class BlendPosition {

	public static IEnumerator BlendNodeToTargetLocalPosition(Transform subject, Vector3 targetPositon, float time)
	{
		// A zero or negative time snaps to the target at once and ends without waiting a frame.
		if (time <= 0)
		{
			subject.localPosition = targetPositon;
		} 
		else
		{
			Vector3 startPosition = subject.localPosition;
			
			float scale = 0;
			// Each frame adds deltaTime divided by time, so time 0.5 with 0.1-second frames
			// reaches 1 after five frames.
			float timeScale = 1/time;
	
			do
			{
				scale += Time.deltaTime * timeScale;
				// Clamping keeps the last step from overshooting, so the final frame lands exactly
				// on the target and the loop ends.
				scale = Mathf.Clamp(scale, 0, 1);
				subject.localPosition = Vector3.Lerp (startPosition, targetPositon, scale);
				yield return null;
			} while (scale < 1);
		}
	}


	public static IEnumerator BlendNodeToTargetLocal(Transform subject, Vector3 targetPositon, Quaternion targetRotation, float time)
	{
		if (time <= 0)
		{
			subject.localPosition = targetPositon;
			subject.localRotation = targetRotation;
		} 
		else
		{
		
			Vector3 startPosition = subject.localPosition;
			// The start pose is captured once, and every frame interpolates from it rather than
			// from the previous frame.
			Quaternion startRotation = subject.localRotation;
			
			float scale = 0;
			float timeScale = 1/time;

			do
			{
				scale += Time.deltaTime * timeScale;
				scale = Mathf.Clamp(scale, 0, 1);
				subject.localPosition = Vector3.Lerp (startPosition, targetPositon, scale);
				subject.localRotation = Quaternion.Slerp(startRotation, targetRotation, scale);
				yield return null;
			} while (scale < 1);
		}
	}
	
	
	public static IEnumerator BlendNodeToTargetWorld(Transform subject, Vector3 targetPositon, Quaternion targetRotation, float time)
	{
		if (time <= 0)
		{
			subject.position = targetPositon;
			subject.rotation = targetRotation;
		} 
		else
		{
			Vector3 startPosition = subject.position;
			Quaternion startRotation = subject.rotation;
			
			float scale = 0;
			float timeScale = 1/time;

			do
			{
				scale += Time.deltaTime * timeScale;
				scale = Mathf.Clamp(scale, 0, 1);
				subject.position = Vector3.Lerp (startPosition, targetPositon, scale);
				subject.rotation = Quaternion.Slerp(startRotation, targetRotation, scale);
				yield return null;
			} while (scale < 1);
		}
	}
}
