/*
 * Sends a "Click" analytics event when the UI element reports input down or input up, whichever
 * eventTriggerWhen selects. The event carries eventDetail and the current game phase string as its
 * section.
 */
using UnityEngine;

public class AnalyticsButtonEventTrigger : MonoBehaviour {

	public string eventDetail = string.Empty;
	
	public enum TriggerWhen {
		None,
		OnInputDown,
		OnInputUp,
	
	}
	
	public TriggerWhen eventTriggerWhen = TriggerWhen.OnInputUp;
	
	

	string GetEventDetailString() {
		
		return eventDetail;
	}
	
	void TriggerAnalyticsEvent () {
		
		AnalyticsManager.OnEventSection("Click", string.Empty, eventDetail, AnalyticsGamePhase.GetGamePhaseAnalyticsString());
	}
	
	/// <summary>
	/// Setting eventTriggerWhen to None matches neither input callback, so no event is sent.
	/// </summary>
	void AutomaticTrigger(TriggerWhen current) {
		if (eventTriggerWhen == current) {
			TriggerAnalyticsEvent();
		}
	}
	
	public void OnInputDown(UIElementInputData inputData) { AutomaticTrigger(TriggerWhen.OnInputDown); }
	
	public void OnInputUp(UIElementInputData inputData) { AutomaticTrigger(TriggerWhen.OnInputUp); }
	
}
