/*
 * Queues achievement, mini-goal and store-item notices and shows them one at a time through the
 * assigned popup widgets. Callers enqueue through ShowNotification or ShowUnlockedNotification.
 * Update then dequeues into a popup only while no popup animation is playing. Affordable-item
 * notices are dropped whenever coins are spent or store data loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour {
	
	public InGameAchievementNotificationUI achievementNotification;
	public InGameMiniGoalNotificationUI miniGoalNotification;
	public StoreItemNotificationUI storeItemNotification;
	
	Queue<InGameAchievement> completedAchievements = new Queue<InGameAchievement>(5);
	Queue<InGameAchievement> completedMiniGoals = new Queue<InGameAchievement>(5);
	Queue<StoreItem> affordableStoreItems = new Queue<StoreItem>(5);
	Queue<StoreItem> unlockedStoreItems = new Queue<StoreItem>(5);
	
	
	/// <summary>
	/// The last instance to wake replaces any earlier one; this is null before any Awake.
	/// </summary>
	static NotificationManager instance;
	
	public static NotificationManager GetInstance()
	{
		return instance;
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		// The events are static, so the handlers are removed in OnDestroy to stop a destroyed
		// manager from still receiving them.
		Wallet.onCoinsSpent += CoinsSpent;
		Store.onStoreDataLoaded += OnStoreDataLoaded;
	}
	
	void OnDestroy()
	{
		Store.onStoreDataLoaded -= OnStoreDataLoaded;
		Wallet.onCoinsSpent -= CoinsSpent;
	}
	
	public void ShowNotification(InGameAchievement achievement)
	{
		// Mini goals go to their own queue and popup; all other achievement types share the
		// achievement popup.
		if(achievement.achievementType == InGameAchievement.AchievementType.MiniGoal)
		{
			completedMiniGoals.Enqueue(achievement);
		}
		else
		{
			completedAchievements.Enqueue(achievement);
		}
	}
	
	public void ShowNotification(StoreItem storeItem)
	{
		affordableStoreItems.Enqueue(storeItem);
	}
	
	public void ShowUnlockedNotification(StoreItem storeItem)
	{
		unlockedStoreItems.Enqueue(storeItem);
	}
	
	public bool NotificationActive()
	{
		// True while any of the three popup animations is playing.
		return achievementNotification.animationNode.isPlaying || 
			miniGoalNotification.animationNode.isPlaying ||
			storeItemNotification.animationNode.isPlaying;
	}
	
	public float GetDisplayTimeLeft()
	{
		// Each widget converts its queue length into remaining time, and the three results are
		// summed.
		return achievementNotification.GetDisplayTimeLeft(completedAchievements.Count) +
				storeItemNotification.GetDisplayTimeLeft(affordableStoreItems.Count) +
				miniGoalNotification.GetDisplayTimeLeft(completedMiniGoals.Count);
	}
	
	void Update()
	{
		// Achievements are checked on their own. The other three queues form a chain where mini
		// goals come before affordable items, and affordable items before unlocked items.
		if(completedAchievements.Count > 0 && !NotificationActive())
		{
			achievementNotification.ShowAchievementPopup(completedAchievements.Dequeue());
		}
		
		if(completedMiniGoals.Count > 0 && !NotificationActive())
		{
			miniGoalNotification.ShowAchievementPopup(completedMiniGoals.Dequeue());
		}
		else if(affordableStoreItems.Count > 0 && !NotificationActive())
		{
			storeItemNotification.ShowNotifcation(affordableStoreItems.Dequeue());
		}
		else if(unlockedStoreItems.Count > 0 && !NotificationActive())
		{
			storeItemNotification.ShowUnlockedNotifcation(unlockedStoreItems.Dequeue());
		}
	}
	
	public void CoinsSpent(int coins)
	{
		// Queued affordable notices are dropped once the coin balance changes through spending.
		affordableStoreItems.Clear();
	}
	
	void OnStoreDataLoaded()
	{
		affordableStoreItems.Clear();
	}
	
	public void ClearAffordableItems()
	{
		affordableStoreItems.Clear();
	}
}
