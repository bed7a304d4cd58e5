/*
 * Manages an optional reduced resolution on Android. The native landscape size is stored once in
 * PlayerPrefs. Low-res mode scales each side by 3/5, halves
 * SlowTimeController.DefaultFixedDeltaTime and stores HALF_RES as 1. LateUpdate reapplies the
 * stored mode whenever the screen size differs from the last size set, and focus loss in low-res
 * mode restores full size until focus returns. Separately it counts slow full-resolution frames
 * and shows a one-time prompt menu.
 */
using UnityEngine;

public class AndroidResolutionControl : MonoBehaviour {

	/// <summary>
	/// Counts consecutive frames slower than 0.035 s while at full resolution.
	/// </summary>
	static int lowFrameCounter = 0;
	static bool hasPromptedFrameRate = false;
	UIMenuManager menuManager;
	/// <summary>
	/// Holds the last size passed to SetResolution, or the size first captured; LateUpdate compares
	/// the screen against it.
	/// </summary>
	static int currentSetWidth;
	static int currentSetHeight;
	public UIToggle[] resolutionToggles;
	public UIMenu lowFrameRatePrompt;
	public UIMenu[] proptMenus;
	static AndroidResolutionControl instance;
	bool focusChangedRes;

	/// <summary>
	/// Static, so the native size is captured once per process even though each Awake calls
	/// SetNativeResolution.
	/// </summary>
	static bool resolutionSet = false;

	public static AndroidResolutionControl GetInstance() {
		return instance;
	}

	void Awake() {
		instance = this;
		SetNativeResolution();
		lowFrameCounter = 0;
		menuManager = UIMenuManager.GetInstance();
	}

	void Start () {
		UpdateToggleStates();
	}

	void UpdateToggleStates () {
		// The prompted flag is persisted, so the prompt appears at most once across launches.
		if (PlayerPrefs.HasKey("FRAME_RATE_PROMPTED")) hasPromptedFrameRate = (PlayerPrefs.GetInt("FRAME_RATE_PROMPTED") == 1);
	}

	public static bool GetIsLowRes() {
		bool isLowRes = false;
		if (PlayerPrefs.HasKey("HALF_RES")) isLowRes = PlayerPrefs.GetInt("HALF_RES") == 1;
		return isLowRes;
	}

	static void SetResolution(int width, int height) {
		currentSetWidth = width;
		currentSetHeight = height;
		lowFrameCounter = 0;
		Screen.SetResolution(width, height, true);
	}

	public static void SetNativeResolution() {
		if (!resolutionSet) {

			currentSetWidth = Screen.width;
			currentSetHeight = Screen.height;

			resolutionSet = true;
			int nativeWidth = Screen.width;
			int nativeHeight = Screen.height;
			
			// Stores the longer side as width, so a portrait 1080x1920 screen is saved as
			// 1920x1080.
			if (nativeWidth < nativeHeight) {
				nativeWidth = Screen.height;
				nativeHeight = Screen.width;
			}
			
			PlayerPrefs.SetInt("NATIVE_RES_WIDTH", nativeWidth);
			PlayerPrefs.SetInt("NATIVE_RES_HEIGHT", nativeHeight);

		}

	}


	void OnApplicationFocus(bool focus){

		// Forcing the set reapplies low res even when the screen size already matches.
		if (focus && focusChangedRes) {
			focusChangedRes = false;
			SetResolutionToCurrentSetting(true);
		}

		// SetHighRes clears HALF_RES, so it is written back as 1 to keep low-res mode as the
		// setting to restore on return.
		if (!focus && GetIsLowRes()) {
			focusChangedRes = true;
			SetHighRes();
			PlayerPrefs.SetInt("HALF_RES", 1);
		}

	}

	/// <summary>
	/// Toggling twice ends in the starting mode, but on Android each toggle calls SetResolution, so
	/// the stored mode is reapplied to the screen and the fixed time step. Elsewhere both calls
	/// return at once.
	/// </summary>
	void OnEnable() {
		
		ToggleResolution();
		ToggleResolution();
	}

	public static void SetResolutionToCurrentSetting(bool forceSet) {

		if (Application.platform != RuntimePlatform.Android) return;		
		
		bool needsSet = false;
		int nativeWidth = Screen.width;
		int nativeHeight = Screen.height;
		bool isLowRes = GetIsLowRes();
		
		if (PlayerPrefs.HasKey("NATIVE_RES_WIDTH"))
			nativeWidth = PlayerPrefs.GetInt("NATIVE_RES_WIDTH");
		if (PlayerPrefs.HasKey("NATIVE_RES_HEIGHT"))
			nativeHeight = PlayerPrefs.GetInt("NATIVE_RES_HEIGHT");
		
		if (isLowRes) {
			nativeWidth = DownRes(nativeWidth);
			nativeHeight = DownRes(nativeHeight);
			SlowTimeController.DefaultFixedDeltaTime = SlowTimeController.OriginalFixedDeltaTime * 0.5f;
		}
		else {
			SlowTimeController.DefaultFixedDeltaTime = SlowTimeController.OriginalFixedDeltaTime;
			
		}

		// For a stored 1920x1080 in low-res mode, the target is 1152x648, and SetResolution runs
		// only if the screen differs from it or forceSet is true.
		if (Screen.width != nativeWidth) needsSet = true;
		if (Screen.height != nativeHeight) needsSet = true;
		
		if (needsSet || forceSet) SetResolution(nativeWidth, nativeHeight);
	}

	void LateUpdate() {

		// This check runs on every platform, but the call returns at once off Android.
		if (Screen.width != currentSetWidth || Screen.height != currentSetHeight) {

			SetResolutionToCurrentSetting(false);

		}


		if (Application.platform != RuntimePlatform.Android) return;


		if (!hasPromptedFrameRate) {
			// Any frame of 0.035 s or faster resets the count, so the prompt needs more than 300
			// slow frames in a row.
			if (Time.deltaTime > 0.035f) {
				
				if (!GetIsLowRes()) {
					lowFrameCounter++;
				
					if (lowFrameCounter > 300) {
					
						bool show = false;
						// The prompt appears only over one of proptMenus; otherwise the check
						// repeats on every further slow frame.
						for (int i = 0; i < proptMenus.Length; i++) {
							if (menuManager.IsCurrentMenu(proptMenus[i])) {
								show = true;
							}
						}

						if (show) {

							menuManager.TransitionToMenu(lowFrameRatePrompt, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push);
							hasPromptedFrameRate = true;
							PlayerPrefs.SetInt("FRAME_RATE_PROMPTED", 1);

						}
					}
				}
			}
			else {
				lowFrameCounter = 0;
			}
		}
	}



	void ToggleResolution() {
		
		if (GetIsLowRes()) SetHighRes();
		else SetLowRes();
		
		
	}

	public void SetHighRes() {
		
		if (Application.platform != RuntimePlatform.Android) return;
		
		if (GetIsLowRes()) {
			int nativeWidth = Screen.width;
			int nativeHeight = Screen.height;
			
			if (PlayerPrefs.HasKey("NATIVE_RES_WIDTH"))
				nativeWidth = PlayerPrefs.GetInt("NATIVE_RES_WIDTH");
			if (PlayerPrefs.HasKey("NATIVE_RES_HEIGHT"))
				nativeHeight = PlayerPrefs.GetInt("NATIVE_RES_HEIGHT");
			
			SetResolution(nativeWidth, nativeHeight);
			SlowTimeController.DefaultFixedDeltaTime = SlowTimeController.OriginalFixedDeltaTime;

			PlayerPrefs.SetInt("HALF_RES", 0);
		}
	}

	public void SetLowRes() {

		if (Application.platform != RuntimePlatform.Android) return;

		if (!GetIsLowRes()) {

			// Makes sure the native size has been stored before it is read below.
			SetNativeResolution();

			int nativeWidth = Screen.width;
			int nativeHeight = Screen.height;

			if (PlayerPrefs.HasKey("NATIVE_RES_WIDTH"))
				nativeWidth = PlayerPrefs.GetInt("NATIVE_RES_WIDTH");
			if (PlayerPrefs.HasKey("NATIVE_RES_HEIGHT"))
				nativeHeight = PlayerPrefs.GetInt("NATIVE_RES_HEIGHT");

			nativeWidth = DownRes(nativeWidth);
			nativeHeight = DownRes(nativeHeight);

			SetResolution(nativeWidth, nativeHeight);
			SlowTimeController.DefaultFixedDeltaTime = SlowTimeController.OriginalFixedDeltaTime * 0.5f;

			PlayerPrefs.SetInt("HALF_RES", 1);
		}
	}

	/// <summary>
	/// Multiplies before dividing in integer math, so 1920 becomes 1152, and 1001 truncates to 600.
	/// </summary>
	static int DownRes(int nativeRes) {
	
		return nativeRes * 3 / 5;

	}
	
}
