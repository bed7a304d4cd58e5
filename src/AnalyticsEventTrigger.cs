/*
 * Sends an analytics event, a page view, or both, when a lifecycle, menu transition, input or
 * store-item message matches the selected TriggerWhen values. The event carries a parameter
 * dictionary built by AnalyticsHelper from customParameter1, the game phase string and,
 * optionally, the equipped items. The page view passes customParameter1 as its section. Both do
 * nothing while the component is disabled.
 */
using UnityEngine;

public class AnalyticsEventTrigger : MonoBehaviour {
	
	public enum TriggerWhen {
		None,
		OnStart,
		OnEnable,
		OnMenuTransitionOn,
		OnMenuTransitionOff,
		OnInputDown,
		OnInputUp,
		OnStoreItemPurchased,
		OnStoreItemSelected,
	}

	public TriggerWhen eventTriggerWhen;
	public TriggerWhen pageViewTriggerWhen;
	public bool trackEquippedItems = false;

	public string eventName = string.Empty;
	/// <summary>
	/// eventValue is not public, so every call sent from here carries an empty value.
	/// </summary>
	string eventValue = string.Empty;
	public string eventDetail = string.Empty;
	public string customParameter1 = string.Empty;
	public bool trackGamePhase = true;
	
	public void TriggerAnalyticsEvent () {
		
		if (!enabled) return;
		
		Debug.LogError("TriggerAnalyticsEvent this could be out of date");
		
		AnalyticsManager.OnEventWithCustomParameters(eventName, eventValue, eventDetail, 
			AnalyticsHelper.GetCustomParameters(customParameter1, AnalyticsGamePhase.GetGamePhaseAnalyticsString(), trackEquippedItems));
	}
	
	public void TriggerAnalyticsPageView () {
		
		if (!enabled) return;
		
		Debug.LogError("TriggerAnalyticsEvent this could be out of date");
		
		AnalyticsManager.OnPageViewWithCustomParameter(eventValue, eventDetail, customParameter1);
	}
	
	/// <summary>
	/// The two fields are checked independently, so one message sends both an event and a page view
	/// when both fields select it.
	/// </summary>
	void AutomaticTrigger(TriggerWhen current) {
		if (eventTriggerWhen == current) {
			TriggerAnalyticsEvent();
		}
		if (pageViewTriggerWhen == current) {
			TriggerAnalyticsPageView();
		}
	}
	
	void Start() { AutomaticTrigger(TriggerWhen.OnStart); }
	/// <summary>
	/// Unity calls OnEnable each time the component is re-enabled, but calls Start only once.
	/// </summary>
	void OnEnable() { AutomaticTrigger(TriggerWhen.OnEnable); }

	void OnTransitionOn(UIMenuManager.TransitionType transitionType) { AutomaticTrigger(TriggerWhen.OnMenuTransitionOn); }
	
	void OnTransitionOff(UIMenuManager.TransitionType transitionType) { AutomaticTrigger(TriggerWhen.OnMenuTransitionOff); }
	
	public void OnInputDown(UIElementInputData inputData) { AutomaticTrigger(TriggerWhen.OnInputDown); }
	
	public void OnInputUp(UIElementInputData inputData) { AutomaticTrigger(TriggerWhen.OnInputUp); }
	
	public void OnStoreItemPurchased(StoreItem storeItem) { AutomaticTrigger(TriggerWhen.OnStoreItemPurchased); }
	
	public void OnStoreItemSelected(StoreItem storeItem) { AutomaticTrigger(TriggerWhen.OnStoreItemSelected); }
}
