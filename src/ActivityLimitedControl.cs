/*
 * Shows either a countdown or an enter prompt for activities limited to certain weekdays. OnEnable
 * resets the shared activity data and records the gap between server time and the local clock.
 * About once a second, Update estimates server time from the local clock plus that gap, derives
 * the weekday from the server date string, and lets SetTimeShow pick the text. On an open day that
 * has not been used, SetTimeShow also picks the game mode and activity type, which
 * OpenActivityPanel passes to GameModeManager and ActivityManager before switching menus.
 */
using UnityEngine;

public class ActivityLimitedControl : MonoBehaviour
{
	private System.DateTime curDateTime;
	private string curTime;
	private int weekDay;
	[System.Serializable]
	public class TimeShow{
		public TextMesh backCountTime;
		public TextMesh activityTypeDes;		
	}
	public TimeShow timeshow;
	private GameModes gameMode;
	private ActivityType activityType;
	private System.DateTime serverTime;
	private System.TimeSpan disTimeSpn;
	private float waitTime = 2;
	/// <summary>
	/// Server minus local time, taken once per enable; Update adds it to DateTime.Now to estimate
	/// the current server time.
	/// </summary>
	void SetDisTimeSpn(){
		serverTime = ActivityManager.serverTime;
		System.DateTime currentTime = System.DateTime.Now;
		System.TimeSpan serverTimeSpn = new System.TimeSpan (serverTime.Ticks);
		System.TimeSpan currentTimeSpn = new System.TimeSpan (currentTime.Ticks);
		disTimeSpn = serverTimeSpn.Subtract (currentTimeSpn);
	}
	void OnEnable(){
		ActivityManager.RestActivityData ();
		// Starting at 2, which is at least 1, makes the first Update refresh at once instead of
		// after a second.
		waitTime = 2;
		SetDisTimeSpn ();
	}
	/// <summary>
	/// Parses yyyyMMdd and applies a known day-of-week formula in which January and February count
	/// as months 13 and 14 of the previous year. The result runs from 1 for Monday to 7 for Sunday,
	/// so the cases 3, 6 and 7 are Wednesday, Saturday and Sunday.
	/// </summary>
	public int CaculateWeekDay(){
		int y = int.Parse(curTime.Substring(0,4));
		int m = int.Parse(curTime.Substring(4,1)=="0"?curTime.Substring(5,1):curTime.Substring(4,2));
		int d = int.Parse(curTime.Substring(6,1)=="0"?curTime.Substring(7,1):curTime.Substring(6,2));
		if (m == 1)
			m = 13;
		if (m == 2)
			m = 14;
		if (m > 12)
			y--;

		int week = (d + 2*m + 3*(m+1)/5 + y + y/4 - y/100 + y/400)%7 + 1;//由公式得出星期几
		return week;
	}

	/// <summary>
	/// For Wednesday, Saturday and Sunday, a clear Over flag gives true and records today. A set
	/// flag gives true only when the recorded date differs from today, in which case the flag is
	/// cleared and today is recorded. Every other weekday gives false.
	/// </summary>
	private bool GetStartable(){
		bool result = false;
		switch (CaculateWeekDay ()) {
		case 3:
			if(ActivityManager.WensdayOver){
			string wensDayRecordTime = ActivityManager.WensDayRecordTime;
				if(wensDayRecordTime != curTime){
					ActivityManager.WensdayOver = false;
					result = true;
					ActivityManager.WensDayRecordTime = curTime;
				}
			}
			else{
				result = true;
				ActivityManager.WensDayRecordTime = curTime;
			}
			break;
		case 6:
			if(ActivityManager.SaturdayOver){
			string staturdayRecordTime = ActivityManager.SaturdayRecordTime;
				if(staturdayRecordTime != curTime){		
					ActivityManager.SaturdayOver = false;
					result = true;
					ActivityManager.SaturdayRecordTime = curTime;
				}
			}
			else{
				result = true;
				ActivityManager.SaturdayRecordTime = curTime;
			}
			break;
		case 7:
			if(ActivityManager.SundayOver){
				string sundayRecordTime = ActivityManager.SundayRecordTime;
				if(sundayRecordTime != curTime){
					ActivityManager.SundayOver = false;
					result = true;
					ActivityManager.SundayRecordTime = curTime;
				}
			}
			else{
				result = true;
				ActivityManager.SundayRecordTime = curTime;
			}
			break;
		default:
			break;
		}

		return result;
	}
	
	/// <summary>
	/// 计算时间差
	/// </summary>
	public string DateDiff(System.DateTime DateTime1,System.DateTime DateTime2)
	{
		System.TimeSpan ts1 = new System.TimeSpan(DateTime1.Ticks);
		System.TimeSpan ts2 = new System.TimeSpan(DateTime2.Ticks);
		// Duration() makes the order of the two arguments irrelevant, and whole days are folded
		// into the hours, so 1 day and 2 hours prints as 26 hours.
		System.TimeSpan ts = ts1.Subtract(ts2).Duration();
		return (ts.Days*24 + ts.Hours).ToString()+"小时"+ts.Minutes.ToString()+"分钟"+ts.Seconds.ToString()+"秒";
	}
	/// <summary>
	/// Counts down to midnight of the next activity day: Monday (1) adds 2 days to reach Wednesday,
	/// Thursday (4) adds 2 to reach Saturday, and a used Sunday adds 3 to reach Wednesday. Building
	/// the DateTime from year, month and day alone drops the time of day.
	/// </summary>
	void SetTimeShow(){
		if (weekDay == 1 || weekDay == 2) {
			System.DateTime dateTime = new System.DateTime(curDateTime.AddDays(3-weekDay).Year,curDateTime.AddDays(3-weekDay).Month,curDateTime.AddDays(3-weekDay).Day);
			timeshow.activityTypeDes.text = DateDiff(dateTime,curDateTime) + " 周三活动开启";
		}
		else if (weekDay == 4 || weekDay == 5) {
			System.DateTime dateTime = new System.DateTime(curDateTime.AddDays(6-weekDay).Year,curDateTime.AddDays(6-weekDay).Month,curDateTime.AddDays(6-weekDay).Day);
			timeshow.activityTypeDes.text = DateDiff(dateTime,curDateTime) + " 周六活动开启";
		}
		else if (weekDay == 3) {
			if(GetStartable ()){
				gameMode = GameModes.Survival;
				activityType = ActivityType.Wensday;
				timeshow.activityTypeDes.text = "周三活动开启,点击进入";
			}
			else{
				System.DateTime dateTime = new System.DateTime(curDateTime.AddDays(6-weekDay).Year,curDateTime.AddDays(6-weekDay).Month,curDateTime.AddDays(6-weekDay).Day);
				timeshow.activityTypeDes.text = DateDiff(dateTime,curDateTime) + " 周六活动开启";
			}
		}
		else if (weekDay == 6) {
			if(GetStartable ()){
				gameMode = GameModes.Survival;
				activityType = ActivityType.Saturday;
				timeshow.activityTypeDes.text = "周六活动开启,点击进入";
			}
			else{
				System.DateTime dateTime = new System.DateTime(curDateTime.AddDays(7-weekDay).Year,curDateTime.AddDays(7-weekDay).Month,curDateTime.AddDays(7-weekDay).Day);
				timeshow.activityTypeDes.text = DateDiff(dateTime,curDateTime) + " 周日活动开启";
			}
		}
		else if (weekDay == 7) {
			if(GetStartable ()){
				gameMode = GameModes.Survival;
				activityType = ActivityType.Sunday;
				timeshow.activityTypeDes.text = "周日活动开启,点击进入";
			}
			else{
				System.DateTime dateTime = new System.DateTime(curDateTime.AddDays(3).Year,curDateTime.AddDays(3).Month,curDateTime.AddDays(3).Day);
				timeshow.activityTypeDes.text = DateDiff(dateTime,curDateTime) + " 周三活动开启";
			}
		}
	}
	// Update is called once per frame
	void Update () {
		// serverTime keeps ActivityManager's initial value until SvrTime runs, so nothing is shown
		// before a server time arrives.
		if (ActivityManager.serverTime.ToString ("yyyyMMdd") == "20000101") {
			return;
		}
		if (waitTime < 1) {
			waitTime += Time.deltaTime;
		} else {
			// Cleared on every refresh so that only the latest SetTimeShow result can open an
			// activity.
			gameMode = GameModes.None;
			activityType = ActivityType.None;
			waitTime = 0;
			curDateTime = System.DateTime.Now;
			System.TimeSpan curDateTimeSpn = new System.TimeSpan(curDateTime.Ticks);
			long curRealTime = curDateTimeSpn.Add(disTimeSpn).Ticks;
			curDateTime = new System.DateTime(curRealTime);
			curTime = ActivityManager.serverTime.ToString("yyyyMMdd");
			weekDay = CaculateWeekDay ();
			SetTimeShow ();
		}
	}
	//调用这个方法就跳转到活动页面
	public void OpenActivityPanel(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
	{
		// Nothing happens unless the last refresh found an open, unused activity.
		if (gameMode == GameModes.None)
			return;
		GameModeManager.SetGameMode (this.gameMode);
		ActivityManager.SetActivityType (this.activityType);
		GetComponent<UIMenu>().TransitionToMenu(menu, transitionType, stackOption);
	}
}
