/*
 * Shows a pop-up for a single store item and, when pressed, opens that item's category page in the
 * store. Awake builds two lookups keyed by category, one to a menu instance and one to the
 * StoreMenu inside it, and caches the clip name and the description's width. Both show methods
 * report the item to StoreNotificationManager, fill the title, icon and description for its
 * category, and restart the animation from zero. Pressed routes through the menu manager using the
 * item stored by the last show call, and Dismiss skips the animation ahead. GetDisplayTimeLeft
 * estimates how long the current and queued showings will take.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreItemNotificationUI : MonoBehaviour 
{
	public UIMenuManager uiMenuManager;
	
	public TextMesh uiTitle;
	
	public TextMesh uiCoinPrice;

	public TextMesh uiRealPrice;
	
	public Renderer uiIcon;
	
	public Animation animationNode;
	
	public float dismissAnimationeTime;
	
	private StoreItem notificationStoreItem;
	
	public UIMenu[] pushPauseMenus;
	
	public UIMenu pauseMenu;
	
	public UIMenu storeMainMenu;
	
	public CategoryMenuMap[] menuMapDef;
	
	public TextMesh description;
	
	[System.Serializable]
	public class CategoryDescriptionText
	{
		public StoreItem.Category category;	
		public string descriptionTry;
		public string descriptionUnlocked;
	}
	
	public CategoryDescriptionText[] descriptionsText;
	
	public string itemUnlockedDescription;
	
	/// <summary>
	/// menuMap and scrollerMap share their keys, and Pressed checks only menuMap before it indexes
	/// scrollerMap, so both must be filled together as Awake does.
	/// </summary>
	private Dictionary<StoreItem.Category, UIMenu> menuMap = new Dictionary<StoreItem.Category, UIMenu>(4);
	private Dictionary<StoreItem.Category, StoreMenu> scrollerMap = new Dictionary<StoreItem.Category, StoreMenu>(4);	
	
	private string animationName = string.Empty;
	
	[System.Serializable]
	public class CategoryMenuMap
	{
		public StoreItem.Category category;
		public UIMenu menu;
	}
	
	void Awake()
	{
		uiMenuManager = UIMenuManager.GetInstance();
		// Dictionary.Add throws if menuMapDef lists the same category twice.
		for(int i = 0; i < menuMapDef.Length; ++i)
		{
			UIMenu menu = uiMenuManager.GetUIMenuInstance(menuMapDef[i].menu);
			StoreMenu scroller = menu.GetComponentInChildren<StoreMenu>();
			
			menuMap.Add(menuMapDef[i].category, menu);
			scrollerMap.Add(menuMapDef[i].category, scroller);
		}
		
		animationName = animationNode.clip.name;
		// The description mesh's width as authored becomes the wrapping limit for every later
		// description.
		maxTextWidth = TextBoundsHelper.GetTextMeshWidth(description);
	}
	
	/// <summary>
	/// countLeft is the number of showings still waiting. For example, with a 4 s clip playing at
	/// 1.5 s and countLeft 2, the result is 2.5 + 8 = 10.5 s.
	/// </summary>
	public float GetDisplayTimeLeft(int countLeft)
	{		
		float timeLeft = 0;
		
		AnimationState animState = animationNode[animationName];
		if (animState == null)
		{
			return 0;
		}
		
		if (animationNode.isPlaying)
		{
			timeLeft += animState.length - animState.time;
		}
		
		timeLeft += countLeft * animationNode.clip.length;
		
		return timeLeft;
	}
	
	float maxTextWidth;
	
	public void ShowNotifcation(StoreItem storeItem)
	{		
		// This runs before anything is displayed, so the item leaves the manager's candidate lists
		// even if it isn't shown.
		StoreNotificationManager.NotificationShown(storeItem);
		notificationStoreItem = storeItem;
		uiTitle.text = storeItem.displayTitle;
		uiIcon.sharedMaterial.SetTexture("_MainTex", storeItem.Icon);
		uiCoinPrice.text = storeItem.GetCostText();
		uiRealPrice.text = storeItem.GetStoreCostText();
		
		for(int i = 0; i < descriptionsText.Length; ++i)
		{
			// If several entries match, the last one wins. If none match, the previous description
			// text stays.
			if (descriptionsText[i].category == storeItem.category)
			{
				description.text = TextBoundsHelper.GetTextInBounds(description, descriptionsText[i].descriptionTry, maxTextWidth, 3); 
			}
		}
		
		animationNode.Play();
		// The time is reset after Play so that a new item arriving mid-animation starts again from
		// the beginning.
		animationNode[animationName].time = 0;
	}
	
	public void ShowUnlockedNotifcation(StoreItem storeItem)
	{
		StoreNotificationManager.NotificationShown(storeItem);
		notificationStoreItem = storeItem;
		// An item that isn't rank-locked is still reported and remembered, but nothing is
		// displayed and the animation doesn't play.
		if (!storeItem.rankLocked)
		{
			return;
		}
		
		uiTitle.text = storeItem.displayTitle;
		uiIcon.sharedMaterial.SetTexture("_MainTex", storeItem.Icon);
		uiCoinPrice.text = string.Empty;
		uiRealPrice.text = string.Empty;
			
		for(int i = 0; i < descriptionsText.Length; ++i)
		{
			if (descriptionsText[i].category == storeItem.category)
			{
				description.text = TextBoundsHelper.GetTextInBounds(description, descriptionsText[i].descriptionUnlocked, maxTextWidth, 2); 
			}
		}
		
		animationNode.Play();
		animationNode[animationName].time = 0;
	}


	
	public void Pressed()
	{
		// This reads the item stored by the last show call. A category without a menu mapping
		// makes the press do nothing and leaves the notification up.
		if (menuMap.ContainsKey(notificationStoreItem.category))
		{
			StoreMenu scroller = scrollerMap[notificationStoreItem.category];
					
			bool pushPause = false;
			for(int i = 0; i < pushPauseMenus.Length; ++i)
			{
				if (uiMenuManager.IsCurrentMenu(pushPauseMenus[i]))
				{
					pushPause = true;
					break;
				}
			}
			
			// The pause menu is pushed beneath the store menus only when the current menu is one
			// of pushPauseMenus.
			if (pushPause)
			{
				// Go back to pause menu
				uiMenuManager.ShowMenu(pauseMenu, UIMenuManager.StackOptions.Push);
			}
			
			// The main store menu only transitions off while the category scroller transitions on,
			// and both are pushed onto the stack.
			uiMenuManager.TransitionToMenu(storeMainMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, 
				UIMenuManager.TransitionOptions.TransitionOffOnly);
			scroller.LoadMenuAsync(UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOnOnly, notificationStoreItem);
			
			Dismiss();
		}
	}
	
	public void Dismiss()
	{
		// Max means a dismiss never rewinds an animation that is already past
		// dismissAnimationeTime.
		animationNode[animationName].time = Mathf.Max(animationNode[animationName].time, dismissAnimationeTime);
	}
}
