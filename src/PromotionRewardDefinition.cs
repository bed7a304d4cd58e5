/*
 * Pairs a reward with its roulette pool weight, rewardCount. OnEnable reads that weight from a
 * NewDate table chosen by the current activity type and indexed by rewardsname.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class PromotionRewardDefinition : MonoBehaviour {
	public PromotionReward reward;
	public int rewardCount = 0;
	public float percentageChance;
	public float groupChance;
	public int totalRewardCount;
	public int  groupRewardCount;
	
	public GameModeManager.RewardsName rewardsname;
	
	public void OnEnable(){
		
		// Daily and any type not listed use the daily table; Saturday and Sunday share one table.
		// A count of 3 adds the reward three times.
		if(ActivityManager.GetActivityType()== ActivityType.Daily){
			
			rewardCount = NewDate.DrawprobabilityDailyEvents[(int)rewardsname];
		}
		else if(ActivityManager.GetActivityType() == ActivityType.Wensday){
		
			rewardCount = NewDate.DrawprobabilityWednesdayEvents[(int)rewardsname];
		}
		else if(ActivityManager.GetActivityType() == ActivityType.Saturday || ActivityManager.GetActivityType() == ActivityType.Sunday){
			
			rewardCount = NewDate.DrawprobabilitySaturday[(int)rewardsname];
			
		}
		else {
			rewardCount = NewDate.DrawprobabilityDailyEvents[(int)rewardsname];
			
		}
		
	}
}
