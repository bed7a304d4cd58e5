/*
 * Holds static activity state that any script can read. It covers a server clock fetched on Start,
 * per-run hurt flags, the best combo, the selected activity type, and PlayerPrefs-backed flags and
 * yyyyMMdd dates that record which weekday activities were used. RestActivityData clears the
 * per-run state, and SetActivityType is called when an activity is entered.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Text;
public class ActivityManager : MonoBehaviour
{
	string TimeMessage = string.Empty;
	string Loadurl = "http://timeserver.example:8057/main";
	static ActivityType activityType = ActivityType.None;
	public static int activityComboCount = 0;//活动内杀敌连击数
	public static bool playerHurt = false;
	public static bool HostageHurt = false;
	public static bool activityStartRoulette = false;//是否从稻草人开始，
	public static DateTime serverTime = new DateTime (2000, 1, 1, 1, 1, 1);
	/// <summary>
	/// Posts a form that names the request, reads the svrtime field from the JSON reply and passes
	/// its text to SvrTime; if the request fails, serverTime keeps its initial value.
	/// </summary>
	private IEnumerator GetSvrTime()
	{
		WWWForm form = new WWWForm();
		form.AddField("method", "getSvrTime");
		WWW request = new WWW(Loadurl,form);
		yield return request;
		if (request.error != null)
		{
		}
		else
		{
			string Message = Encoding.GetEncoding("UTF-8").GetString (request.bytes);
			JsonData json = JsonMapper.ToObject(Message);
			TimeMessage = "" + json["svrtime"] + "";
			SvrTime(TimeMessage);
		}
	}

	void Start() 
	{
		StartCoroutine ("GetSvrTime");
	}
	public static void SvrTime(string timeStamp)
	{
		// The epoch is shifted into the local time zone, so serverTime comes out as a local time.
		System.DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); //当地时区
		// Appending seven zeros turns seconds into 100-nanosecond ticks, so a stamp of 60 becomes
		// 600000000 ticks, one minute after the epoch; a non-numeric stamp makes long.Parse throw.
		long lTime = long.Parse(timeStamp + "0000000"); 
		System.TimeSpan toNow = new System.TimeSpan(lTime); //你 已知的 时间戳
		serverTime = dtStart.Add (toNow);
	}
	/// <value><c>true</c> if wensday over; otherwise, <c>false</c>.</value>
	public static bool WensdayOver
	{		
		get{
			// Booleans are stored as the strings "1" and "0", and a missing key reads as false.
			return PlayerPrefs.GetString("WensDayOver", "0") == "1";
		}
		set{PlayerPrefs.SetString("WensDayOver", value ? "1" : "0");}
	}
	
	public static bool SaturdayOver
	{		
		get{
			return PlayerPrefs.GetString("SaturdayOver", "0") == "1";
		}
		set{PlayerPrefs.SetString("SaturdayOver", value ? "1" : "0");}
	}
	
	public static bool SundayOver
	{		
		get{
			return PlayerPrefs.GetString("SundayOver", "0") == "1";
		}
		set{PlayerPrefs.SetString("SundayOver", value ? "1" : "0");}
	}

	public static string DailyRecordTime
	{
		// Dates are stored as yyyyMMdd text and compared as strings; the default is not a real
		// date, so the first check always counts as a new day.
		get { return PlayerPrefs.GetString("DailyRecordTime", "00000000"); }
		set { PlayerPrefs.SetString("DailyRecordTime", value); }
	}

	
	public static string WensDayRecordTime
	{		
		get{
			return PlayerPrefs.GetString("WensDayRecordTime", "00000000");
		}
		set{PlayerPrefs.SetString("WensDayRecordTime", value);}
	}
	
	public static string SaturdayRecordTime
	{		
		get{
			return PlayerPrefs.GetString("SaturdayRecordTime", "00000000");
		}
		set{PlayerPrefs.SetString("SaturdayRecordTime", value);}
	}
	
	public static string SundayRecordTime
	{		
		get{
			return PlayerPrefs.GetString("SundayRecordTime", "00000000");
		}
		set{PlayerPrefs.SetString("SundayRecordTime", value);}
	}
	/// <summary>
	/// Besides clearing the per-run flags, this also switches the game mode back to Story and
	/// clears the activity type.
	/// </summary>
	public static void RestActivityData(){
		activityComboCount = 0;
		playerHurt = false;
		HostageHurt = false;
		activityStartRoulette = false;
		GameModeManager.SetGameMode (GameModes.Story);
		activityType = ActivityType.None;
	}
	public static void SetStartRoulette(){
		activityStartRoulette = true;
	}
	public static bool GetStartRoulette(){
		return activityStartRoulette;
	}
	public static void SetPlayerHurt(){
		playerHurt = true;
	}
	public static bool GetPlayerHurt(){
		return playerHurt;
	}
	public static void SetHostageHurt(){
		HostageHurt = true;
	}
	public static bool GetHostageHurt(){
		return HostageHurt;
	}
	public static void SetActivityComboCount(int comboCount){
		// Keeps only the highest combo reported since the last reset.
		if (activityComboCount < comboCount) {
			activityComboCount = comboCount;
		}
	}
	public static int GetActivityComboCount(){
		return activityComboCount;
	}
	public static void SetActivityType(ActivityType activity){//在跳转活动页面时调用
		activityType = activity;
	}
	public static ActivityType GetActivityType(){
		return activityType;
	}
}
