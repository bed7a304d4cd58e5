/*
 * At start, caps the frame rate at 60. On Android, when androidResSet is on, it also enables
 * vertical sync and applies the resolution settings from AndroidResolutionControl.
 */
using UnityEngine;

public class PlatformQualityControls : MonoBehaviour 
{	
	public bool iPhoneAA = true;
	public bool androidResSet = true;
	
	private void Start()
	{	
		Application.targetFrameRate = 60;
		if( Application.platform == RuntimePlatform.Android && androidResSet ){
			
			QualitySettings.vSyncCount = 1;
			AndroidResolutionControl.SetNativeResolution();
			AndroidResolutionControl.SetResolutionToCurrentSetting(false);
		}	
	}
}
