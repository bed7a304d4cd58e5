/*
 * Builds a scrolling list of achievement rows from the achievement manager's data and keeps the
 * rows refreshed. Setup is lazy. The first UpdateAchievementItems call runs Initialise, which
 * subscribes to the manager's loaded, reset and completed events, fetches the achievements and
 * starts Generate. Generate creates one filtered row per frame. Later event callbacks and the
 * static entry point only refresh rows that already exist, and only while initialised is true.
 * FreeMenu stops generation, unsubscribes and destroys the rows, so the next update rebuilds the
 * list from scratch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InGameAchievementMenu : MonoBehaviour
{
	[Serializable]
	public struct AchievementIcon
	{
		public InGameAchievement.AchievementDifficulty difficulty;
		
		public Texture icon;
	}
	
	public GameObject achievementMenuItem;

	/// <summary>
	/// Filled by Initialise. It stays null if the manager returns none, and then no rows are
	/// generated.
	/// </summary>
	private InGameAchievement[] achievements;

	/// <summary>
	/// Local position of the first shown row. Each later shown row is offset by one more
	/// itemSpacing; a spacing of (0,-5,0) puts the third row at startPosition + (0,-10,0).
	/// </summary>
	public Vector3 startPosition = Vector3.zero;
	
	public Vector3 itemSpacing = Vector3.zero;

	public Transform achievementItemParent;
	
	public InGameAchievement.AchievementCategory displayCategory = InGameAchievement.AchievementCategory.All;
	
	public InGameAchievement.AchievementType displayType = InGameAchievement.AchievementType.BigAchievement;
	
	public UIDragScroll scroller;
	
	public bool startActive;

	/// <summary>
	/// Created in Initialise with capacity equal to the achievement count. It is null before that,
	/// which UpdateAchievementItems and FreeMenu both check.
	/// </summary>
	private List<InGameAchievementMenuItem> achievementItems;
	
	/// <summary>
	/// Guards both the event subscription and generation so they happen once per build. FreeMenu
	/// clears it so that a later update rebuilds the list.
	/// </summary>
	private bool initialised;
	
	/// <summary>
	/// The last menu to wake. The static refresh goes through it, so with several menus only the
	/// most recently awakened one is reached.
	/// </summary>
	private static InGameAchievementMenu instance;
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnDestroy()
	{
		// Handlers are only added once Initialise has run, so their removal is tied to the same
		// flag.
		if (initialised)
		{
			InGameAchievementManager.onAchievementDataLoaded -= UpdateAchievementItemsIfInitialised;
			InGameAchievementManager.onAchievementsReset -= UpdateAchievementItemsIfInitialised;
			InGameAchievementManager.onAchievementCompleted -= UpdateAchievementItemsIfInitialised;
		}
	}
	
	private void Initialise()
	{
		if (initialised)
		{
			return;
		}
		
		// Set before the null check, so a missing achievement list still counts as initialised and
		// is not fetched again until FreeMenu runs.
		initialised = true;
		
		InGameAchievementManager.onAchievementDataLoaded += UpdateAchievementItemsIfInitialised;
		InGameAchievementManager.onAchievementsReset += UpdateAchievementItemsIfInitialised;
		InGameAchievementManager.onAchievementCompleted += UpdateAchievementItemsIfInitialised;
		
		achievements = InGameAchievementManager.GetAchievements();
		
		if (achievements == null)
		{
			return;
		}
		
		achievementItems = new List<InGameAchievementMenuItem>(achievements.Length);
	
		StartCoroutine(Generate());
	}
	
	/// <summary>
	/// Spreads row creation over frames. Each shown row is created, the scroll limit is recomputed
	/// to include it, and then the coroutine waits one frame. Achievements rejected by the filter
	/// cost no frame.
	/// </summary>
	private IEnumerator Generate()
	{
		Vector3 position = startPosition;
		
		for (int i = 0; i < achievements.Length; ++i)
		{		
			if (DisplayAchievementInThisMenu(achievements[i]))
			{
				GenerateAchievementItem(position, achievements[i], scroller.gameObject.activeInHierarchy);
				position += itemSpacing;
				scroller.GenerateScrollLimit();
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Both category and type must pass. Each passes if the menu's filter is All, the achievement's
	/// own value is All, or the two match. For example, a menu type of BigAchievement hides an
	/// achievement of another specific type but shows one of type All.
	/// </summary>
	private bool DisplayAchievementInThisMenu(InGameAchievement achievement)
	{
		return	(displayCategory == InGameAchievement.AchievementCategory.All || achievement.category == InGameAchievement.AchievementCategory.All || achievement.category == displayCategory) &&
				(displayType == InGameAchievement.AchievementType.All || achievement.achievementType == InGameAchievement.AchievementType.All || achievement.achievementType == displayType);
	}
	
	private void GenerateAchievementItems()
	{
		Vector3 position = startPosition;
		
		for (int i = 0; i < achievements.Length; ++i)
		{		
			if (DisplayAchievementInThisMenu(achievements[i]))
			{
				GenerateAchievementItem(position, achievements[i], startActive);
				position += itemSpacing;
			}
		}
	}
	
	private void GenerateAchievementItem(Vector3 localPosition, InGameAchievement achievement, bool active)
	{	
		// Spawned at the parent's world pose and then reparented. The row's own Initialise places
		// its position node at the local offset.
		GameObject achievementItem = Instantiate(achievementMenuItem, achievementItemParent.position, achievementItemParent.rotation) as GameObject;
		achievementItem.transform.parent = achievementItemParent;
		
		InGameAchievementMenuItem menuItem = achievementItem.GetComponent<InGameAchievementMenuItem>();
		menuItem.Initialise(achievement, localPosition);
		
		achievementItems.Add(menuItem);
	}
	
	public void UpdateAchievementItems()
	{
		// On the first call this starts Generate, which runs synchronously up to its first yield.
		// The loop below therefore sees only the rows created so far; later rows apply their state
		// in their own Initialise.
		Initialise();
		
		if (achievementItems == null || achievementItems.Count == 0)
		{
			return;
		}
		
		for (int i = 0; i < achievementItems.Count; ++i)
		{	
			achievementItems[i].UpdateAchievement();
		}
	}
	
	/// <summary>
	/// Target of the manager events. Does nothing until the menu has been built.
	/// </summary>
	public void UpdateAchievementItemsIfInitialised()
	{
		if (initialised)
		{
			UpdateAchievementItems();
		}
	}
	
	public static void UpdateAchievementItemsIfInitialisedStatic()
	{
		if (instance != null && instance.initialised)
		{	
			instance.UpdateAchievementItems();
		}
	}
	
	public void FreeMenu()
	{
		// Stops an unfinished Generate so it cannot add rows to the list being cleared.
		StopAllCoroutines();
		
		if (initialised)
		{
			InGameAchievementManager.onAchievementDataLoaded -= UpdateAchievementItemsIfInitialised;
			InGameAchievementManager.onAchievementsReset -= UpdateAchievementItemsIfInitialised;
			InGameAchievementManager.onAchievementCompleted -= UpdateAchievementItemsIfInitialised;
		}
		
		initialised = false;
		
		if (achievementItems == null)
		{
			return;
		}
		
		for (int i = 0; i < achievementItems.Count; ++i)
		{
			achievementItems[i].transform.parent = null;
			DestroyImmediate(achievementItems[i].gameObject);
		}
		
		achievementItems.Clear();
	}
}
