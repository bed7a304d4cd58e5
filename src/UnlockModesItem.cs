/*
 * Grants its store item once the body counter reaches the threshold, and reports three stages of
 * one achievement when the item is bought.
 */
using UnityEngine;

public class UnlockModesItem : MonoBehaviour
{
	private StoreItem storeItem;
	private StatCounter bodyCounter;
	public int unlockThreshold = 2000;
	
	// Use this for initialization
	void Start () 
	{
		bodyCounter = CachedUniqueTagObjectMap.GetObject("BodyCounter").GetComponent<StatCounter>();
		unlockThreshold = 2000;
	}

	public void OnUpdateStoreItem () 
	{
		storeItem = GetComponent<StoreItem>();
		
		// compare number of bodies to the unlock threshold
		if(bodyCounter != null && bodyCounter.Count >= unlockThreshold)
		{
			storeItem.SetQuantity(1);
		}
	}
	
	public void OnStoreItemPurchased(StoreItem item)
	{
		InGameAchievementManager.ReportAchievement("mode_mad", 1);
		InGameAchievementManager.ReportAchievement("mode_mad", 2);
		InGameAchievementManager.ReportAchievement("mode_mad", 3);
	}
}
