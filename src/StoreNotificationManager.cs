/*
 * Chooses which unowned store item to suggest in a notification. Awake registers a static instance
 * and subscribes to wallet and store-load events. PopulateNotificationLists builds a cost-sorted
 * list of unowned, non-hidden items and a separate list of weapons, and it is rebuilt on Start, on
 * store load and on every spend. Gaining coins triggers a weapon check, while the static
 * CheckAffordableItems is throttled and considers every listed item. NotificationShown removes an
 * item so that it isn't offered again until the next rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoreNotificationManager : MonoBehaviour 
{
	private List<StoreItem> storeItems = new List<StoreItem>(100);
	private List<StoreItem> gunItems = new List<StoreItem>(20);
	private List<StoreItem> scratchItems = new List<StoreItem>(10);
	private List<StoreItem> scratchRealWorldItems = new List<StoreItem>(10);
	
	/// <summary>
	/// The last Awake wins. The static methods return silently until some instance has woken.
	/// </summary>
	private static StoreNotificationManager instance; 
	
	/// <summary>
	/// This is the balance at the previous check. Guns are suggested only if their cost falls
	/// between this value and the current balance. For example, going from 300 to 500 coins allows
	/// guns costing 300 to 499.
	/// </summary>
	private int lastCheckedCoins;
	
	public NotificationManager notificationManager;
	
	private UIMenuManager uiMenuManager;
	public UIMenu[] notificationMenus;
	
	private int checkCount;
	
	void Awake()
	{
		uiMenuManager = UIMenuManager.GetInstance();
		instance = this;
		Wallet.onCoinsAdded += CoinsAdded;
		Wallet.onCoinsSpent += CoinsSpent;
		Store.onStoreDataLoaded += OnStoreDataLoaded;
	}
	
	void OnDestroy()
	{
		Wallet.onCoinsAdded -= CoinsAdded;
		Wallet.onCoinsSpent -= CoinsSpent;
		Store.onStoreDataLoaded -= OnStoreDataLoaded;
	}
	
	// Use this for initialization
	void Start () 
	{
		PopulateNotificationLists();
	}	
	
	void PopulateNotificationLists()
	{
		storeItems.Clear();
		gunItems.Clear();
		storeItems.AddRange(Store.GetStoreItems());
		storeItems.Sort(( StoreItem item1, StoreItem item2) =>
		{
			return item1.GetCost().CompareTo(item2.GetCost());
		} );	
		// Remove all owned items
		for(int i = storeItems.Count - 1; i >= 0; --i)
		{
			if (storeItems[i].GetQuantity() > 0)
			{
				storeItems.RemoveAt(i);
			}
			else if (storeItems[i].category == StoreItem.Category.Hidden)
			{
				storeItems.RemoveAt(i);
			}
		}
		for(int i = 0; i < storeItems.Count; ++i)
		{
			// Weapons must also pass GetOwned and must not be of the Owned purchase type.
			if (storeItems[i].category == StoreItem.Category.Weapons && 
				!storeItems[i].GetOwned() && storeItems[i].purchaseType != StoreItem.PurchaseType.Owned)
			{
				gunItems.Add(storeItems[i]);
			}
		}
	}
	
	void CheckAffordableGuns()
	{
		DisplayRandomItem(gunItems, lastCheckedCoins, false);
	}
	
	public static void CheckAffordableItems()
	{	
		if (instance == null)
		{
			return;
		}
		
		// The check is skipped while a notification is displayed or queued, and such calls don't
		// advance checkCount.
		if (instance.notificationManager != null && instance.notificationManager.GetDisplayTimeLeft() > 0)
		{
			return;
		}
		
		instance.checkCount++;
		// Only the 3rd, 6th, 9th and later counted calls go on to display an item.
		if (instance.checkCount % 3 != 0)
		{
			return;
		}
		
		// A minimum of 0 with real-money items allowed means any affordable in-game item can be
		// chosen, or an in-app purchase item.
		instance.DisplayRandomItem(instance.storeItems, 0, true);
	}
	
	public static void NotificationShown(StoreItem displayedItem)
	{
		if (instance == null)
		{
			return;
		}
		// Real-money items stay in storeItems after being shown, so they can be offered again.
		instance.gunItems.Remove(displayedItem);
		
		if (displayedItem.currencyType == StoreItem.CurrencyType.InGame)
		{
			instance.storeItems.Remove(displayedItem);
		}
	}
	
	bool CanNotify()
	{
		// An empty notificationMenus array means no notification is ever allowed.
		for(int i = 0; i < notificationMenus.Length; ++i)
		{
			if (uiMenuManager.IsCurrentMenu(notificationMenus[i]))
			{
				return true;
			}
		}
		return false;
	}
	
	void DisplayRandomItem(List<StoreItem> items, int minCoins, bool displayIAPItems)
	{
		int coins = Wallet.GetCoins();
		// lastCheckedCoins is still updated here, so coins gained while notifications are blocked
		// don't widen the next gun range.
		if (!CanNotify() || items.Count == 0)
		{
			lastCheckedCoins = coins;
			return;
		}
		scratchItems.Clear();
		scratchRealWorldItems.Clear();
		if (scratchItems.Count == 0)
		{
			for(int i = 0; i < items.Count; ++i)
			{
				if (items[i].GetOwned())
				{
					continue;
				}
				// The cost must be strictly below the balance and at least minCoins, and items
				// with a sharedQuantity are excluded.
				if (items[i].currencyType == StoreItem.CurrencyType.InGame && items[i].GetCost() < coins && 
					items[i].GetCost() >= minCoins && 
					items[i].sharedQuantity == null)
				{
					scratchItems.Add(items[i]);
				}
				else if (items[i].currencyType == StoreItem.CurrencyType.RealWorld && displayIAPItems)
				{
					scratchRealWorldItems.Add(items[i]);
				}
			}
		}
		
		// Real-money items are considered only when no in-game item qualifies, and then only with
		// a 20% chance per check.
		if (scratchRealWorldItems.Count > 0  && scratchItems.Count == 0 && UnityEngine.Random.value < 0.2f)
		{
			scratchItems.AddRange(scratchRealWorldItems);
		}
		
		if (scratchItems.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, scratchItems.Count);
			notificationManager.ShowNotification(scratchItems[index]);
		}
		
		lastCheckedCoins = coins;
	}
	
	public void CoinsAdded(int coins)
	{
		// The event's value isn't used, because DisplayRandomItem reads the balance from Wallet.
		CheckAffordableGuns();
	}
	
	public void CoinsSpent(int coins)
	{
		lastCheckedCoins = coins;
		// Rebuilding drops items bought with the spend, since their quantity is now above zero.
		PopulateNotificationLists();
	}
	
	public void OnStoreDataLoaded()
	{
		PopulateNotificationLists();
	}
}
