/*
 * Starting delay seconds after Start, briefly focuses the camera on focusObjects and blends the
 * global time scale toward timeScaleTarget. It then has the slow-time controller call
 * SpeedTimeDefault after dramaticSlowTime, and cross-fades a camera animation if one is set. The
 * camera components are fetched by cached tag in OnPostLoad, which must run before SlowTime. With
 * no focus objects nothing happens.
 */
using UnityEngine;

public class DramaticSlowTime : MonoBehaviour
{
	public GameObject[] focusObjects;

	public bool dramaticDeath = false;
	public AnimationClip dramaticCameraAnimation;

	public  float delay = 0.0f;
	
	public float dramaticSlowTime = 0.7f;
	public float timeScaleTarget = 0.35f;
	public float timeScaleBlendTime = 0.2f;

	private  TempFocus cameraTempFocus;
	private  Animation cameraAnimation;

	private  SlowTimeController slowTimeController;

	private void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}

	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}

	public void OnPostLoad()
	{
		cameraAnimation = CachedUniqueTagObjectMap.GetObject("CameraMovement").animation;
		cameraTempFocus = CachedUniqueTagObjectMap.GetObject("TempFocus").GetComponent<TempFocus>();
	}

	private void Start()
	{
		Invoke("SlowTime", delay);
	}

	private void SlowTime()
	{
		slowTimeController = SlowTimeController.GetInstance();
		
		if (focusObjects != null && focusObjects.Length > 0)
		{
			// The 2.0 and 0.4 passed to StartTempFocus are fixed here, not taken from the
			// inspector.
			cameraTempFocus.StartTempFocus(2.0f, 0.4f, focusObjects);
			slowTimeController.SetTargetTimeScale(timeScaleTarget, timeScaleBlendTime);
			slowTimeController.Invoke("SpeedTimeDefault", dramaticSlowTime);
		
			if(dramaticCameraAnimation != null)
			{
				cameraAnimation.CrossFade(dramaticCameraAnimation.name);
			}
		}
	}
}
