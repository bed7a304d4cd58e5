/*
 * Base for roulette rewards: icon and description are shown, Reward grants, RewardValid filters
 * picks.
 */
using UnityEngine;

public class PromotionReward : MonoBehaviour {
	public Texture icon;
	public string description = "免费获取!";
	
	public virtual void Reward()
	{
		Debug.LogWarning("This reward rewards nothing, use a subclass");
	}
	
	public virtual bool RewardValid()
	{
		return true;
	}
}
