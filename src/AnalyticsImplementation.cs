/*
 * Contract for an analytics back end: session start with an application ID, idle, resume and end.
 * It also covers page views and events that carry a single parameter, a section or a key-value
 * dictionary, including store-item events.
 */
using System.Collections.Generic;
/// <summary>
/// Analytics implementation.
/// </summary>
public interface AnalyticsImplementation
{
	void OnStartSession(string applicationID);
	void OnIdle();
	void OnResume();
	void OnEndSession();
	void OnPageView(string eventValue, string eventDetail, string section);
	void OnEvent(string eventName, string eventValue, string eventDetail, string parameter);
	void OnEventSection(string eventName, string eventValue, string eventDetail, string section);
	void OnEvent(string eventName, string eventValue, string eventDetail, Dictionary<string, string> parameters);
	void OnStoreItemEvent(string eventName, string eventValue, string eventDetail, Dictionary<string, string> parameters);
}
