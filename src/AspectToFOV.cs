/*
 * Drives the camera's field of view and orthographic size from curves keyed on the screen aspect.
 * It re-evaluates them only when the aspect has changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AspectToFOV : MonoBehaviour
{
	public AnimationCurve aspectToFOV;
	public AnimationCurve aspectToSize;
	float lastAspect;
	public bool autoDisable = true;
	
	public void SetValues()
	{
		// Changes within 0.01 are ignored, e.g. a last aspect of 1.77 and a current one of 1.775
		// skip the update.
		if (lastAspect <= camera.aspect+.01f && lastAspect >= camera.aspect-.01f) {
			return;
		}
		
		lastAspect = camera.aspect;
		
		if (aspectToFOV != null) {
			camera.fieldOfView = aspectToFOV.Evaluate(lastAspect);
		}
		
		if (aspectToSize != null) {
			camera.orthographicSize = aspectToSize.Evaluate(lastAspect);
		}
	}
	
	void Start()
	{
		SetValues();
		
		// On iPhone builds only the Start pass runs, because the component then turns itself off.
		if (Application.isPlaying && !Application.isEditor && autoDisable && Application.platform == RuntimePlatform.IPhonePlayer) {
			// Only want to do this once.
			enabled = false;
		}
	}
	
	void OnApplicationFocus(bool focus)
	{
		// Zero fails the tolerance test for any real aspect, so the next Update recomputes the
		// values.
		lastAspect = 0.0f;
	}
	
	void Update()
	{
		SetValues();
	}
}
