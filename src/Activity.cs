/*
 * Drives an activity panel from the activity type stored in ActivityManager. On each enable it
 * picks the heading, which of the two buttons shows and which detail and reward pair is visible.
 * In the daily case it also sets the start label by checking whether today's local date already
 * equals the stored daily record.
 */
using UnityEngine;

public class Activity : MonoBehaviour {
	public static Activity instance;
	public TextMesh activityTypeTxt;
	public GameObject[] btns;
	public GameObject[] textDetails;
	public GameObject[] rewardDetails;
	public TextMesh dailyStartText;
	private string curTime;

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Shows only the pair at index (0 daily, 1 Wednesday, 2 weekend) and hides the rest;
	/// rewardDetails must be at least as long as textDetails.
	/// </summary>
	void SetUIDetails(int index){
		for (int i = 0; i < textDetails.Length; i++) {
			if(i == index){
				textDetails[i].SetActive(true);
				rewardDetails[i].SetActive(true);
			}
			else{
				textDetails[i].SetActive(false);
				rewardDetails[i].SetActive(false);
			}
		}
	}

	void SetShowUI(){
		if (ActivityManager.GetActivityType () == ActivityType.Wensday) {
			activityTypeTxt.text = "周三活动";
			btns[0].SetActive(false);
			btns[1].SetActive(true);
			SetUIDetails(1);
		} else if (ActivityManager.GetActivityType () == ActivityType.Saturday||ActivityManager.GetActivityType () == ActivityType.Sunday) {
			activityTypeTxt.text = "周末活动";
			btns[0].SetActive(false);
			btns[1].SetActive(true);
			SetUIDetails(2);
		} else {
			activityTypeTxt.text = "每日活动";
			btns[0].SetActive(true);
			btns[1].SetActive(false);
			SetUIDetails(0);
			if(GetDailyStartable(System.DateTime.Now.ToString("yyyyMMdd"))){
				dailyStartText.text = "开始挑战";
			}
			else{
				dailyStartText.text = "已挑战";
			}
		}
	}

	void OnEnable(){
		SetShowUI ();
	}

	bool GetDailyStartable(string curTime){
		bool result = false;
		if (ActivityManager.DailyRecordTime == curTime) {
		} else {
			result = true;
		}
		return result;
	}

	public bool GetStartable(){
		bool result = false;
		curTime = ActivityManager.serverTime.ToString("yyyyMMdd");
		Debug.Log ("curTime: " + curTime);
		// The stored record is compared before it is overwritten with today's server date, so a
		// second call on the same server day returns false.
		result = GetDailyStartable (curTime);
		ActivityManager.DailyRecordTime = curTime;
		return result;
	}
}
