using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour {

	static AnalyticsManager instance;
	
	static AnalyticsImplementation analytics;
	
	public static bool InstanceExists() {
		return (instance != null);
	}
	
	void Awake() {
		instance = this;
		
		StartSession();
	}
	
	void StartSession() {

		analytics = new AnalyticsStub();
		string applicationID = "No Analytics";
		applicationID = "Set in UnityBangoActivity";
#if UNITY_ANDROID
		analytics = new AnalyticsAndroid();
#endif
		
		analytics.OnStartSession(applicationID);
	}
	public static void OnEventSection(string eventName, string eventValue, string eventDetail, string eventSection) {
		
		if (analytics == null) {
			Debug.LogError("AnalyticsManager.OnEvent() analytics is null.");
			return;
		}
		
		analytics.OnEventSection(eventName, eventValue, eventDetail, eventSection);
	}
	
	public static void OnEventWithCustomParameter(string eventName, string eventValue, string eventDetail, string customParameter) {
		
		if (analytics == null) {
			Debug.LogError("AnalyticsManager.OnEvent() analytics is null.");
			return;
		}
		
		analytics.OnEvent(eventName, eventValue, eventDetail, customParameter);
	}

	public static void OnEventWithCustomParameters(string eventName, string eventValue, string eventDetail, Dictionary<string, string> customParameters) {
		
		if (analytics == null) {
			Debug.LogError("AnalyticsManager.OnEvent() analytics is null.");
			return;
		}
		
		analytics.OnEvent(eventName, eventValue, eventDetail, customParameters);
	}

	public static void OnStoreItemEvent(string eventName, string eventValue, string eventDetail, Dictionary<string, string> customParameters) {
		
		if (analytics == null) {
			Debug.LogError("AnalyticsManager.OnEvent() analytics is null.");
			return;
		}
		
		analytics.OnStoreItemEvent(eventName, eventValue, eventDetail, customParameters);
	}
	
	public static void OnPageViewWithCustomParameter(string eventValue, string eventDetail, string section) {
		
		if (analytics == null) {
			Debug.LogError("AnalyticsManager.OnEvent() analytics is null.");
			return;
		}
		
		analytics.OnPageView(eventValue, eventDetail, section);
	}
	
	bool focused = true;
	
	void OnApplicationPause(bool pause) {
		
		if (!focused && !pause && analytics != null) {
			focused = !pause;
			analytics.OnResume();
		}	
		else if (focused && pause && analytics != null) {
			focused = !pause;
			analytics.OnIdle();
		}
	}
	
	string GetCurrentMenuString() {
		UIMenuManager menuManager = UIMenuManager.GetInstance();
		
		string menuName = string.Empty;
		
		if (menuManager != null) {

			UIMenu currentMenu = menuManager.GetCurrentMenu();
			if (currentMenu != null) {
				menuName = string.Empty;
			}
		}
		
		return menuName;
	}
	
	void OnApplicationQuit() {
	
		if (analytics == null) {
			Debug.LogError("AnalyticsManager.OnApplicationQuit() analytics is null.");
			return;
		}
		analytics.OnEndSession();
	}
}
