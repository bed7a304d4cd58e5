/*
 * Survives scene loads and reports session resume, pause and process exit to Umeng.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour {
	/// <summary>
	/// True at start because Awake already resumed the session, and each callback flips it.
	/// </summary>
	bool isPause = true;
	void Awake() {
		DontDestroyOnLoad(transform.gameObject);
		Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);

	}
	void OnApplicationPause() 
	{
		if(isPause)
		{
			Umeng.Analytics.onPause();
		}
		else
		{
			Umeng.Analytics.onResume(Umeng.Analytics.AppKey,Umeng.Analytics.ChannelId);
		}
		isPause = !isPause;
	}
	void OnApplicationQuit()
	{
		Umeng.Analytics.onKillProcess();
	}
}
