/*
 * Builds the scrolling store list. Initialise loads store items once, keeps those for
 * displayCategory and creates one StoreMenuItem per item, either spread over frames through
 * Generate or all at once, then scrolls to any pending focus item. LoadMenu shows a loading menu
 * during a first build when showLoadingScreen is set; otherwise it refreshes prices and coins and
 * opens the store menu. Coroutines run on the UIMenuManager's object. Store data events refresh
 * the list only after it is built, and FreeMenu destroys the items and clears initialised so the
 * next load rebuilds them.
 */
using UnityEngine;
using System.Collections;

public class StoreMenu : MonoBehaviour {

	/// <summary>
	/// Set by each Awake, so getInstance returns the most recently woken store menu.
	/// </summary>
	private static StoreMenu singleInstance = null;
	
	public GameObject storeMenuItem;
	public UIMenu storeMenu;
	
	private UIMenuManager uiManager;
	
	public UIMenu loadingMenu;

	public Vector3 startPosition = Vector3.zero;
	public Vector3 itemSpacing = Vector3.zero;

	/// <summary>
	/// Coins acts as "show all": with this value every category passes the filter.
	/// </summary>
	public StoreItem.Category displayCategory = StoreItem.Category.Coins;
    public void SetIsGame()
    {
        PauseUIControl.IsGameingNow = 0;
    }
    StoreItem[] storeItems;
	/// <summary>
	/// Set before building starts, so later Initialise calls skip while a build over several frames
	/// is still running.
	/// </summary>
	private bool initialised = false;
	
	IEnumerator Initialise(bool async)
	{
		if(!initialised)
		{
			initialised = true;
			//get store items
			storeItems = Store.GetStoreItems();
			
			
			
			if(storeItems != null)
			{
				categoryItems = GetCategotyItems();
				
				storeItemsList = new System.Collections.Generic.List<StoreMenuItem>(categoryItems.Count);
				
				if(async)
				{
					yield return uiManager.StartCoroutine( Generate() );
				}
				else
				{
					GenerateStoreItems();
					
					// The synchronous path computes the scroll limit once after every item exists.
					scroller.GenerateScrollLimit();
				}

				FocusOnStoreItem();
			}
		}
	}

	private System.Collections.Generic.List<StoreItem> GetCategotyItems()
	{
		System.Collections.Generic.List<StoreItem> items = new System.Collections.Generic.List<StoreItem>( storeItems.Length );
		for(int i = 0; i < storeItems.Length; ++i)
		{
			// Keeps an item if it is a coin pack, if the menu shows Coins, or if its category
			// matches. Example: displayCategory Clothes keeps coin packs and clothes. The four
			// listed clothes IDs are always left out.
			if(storeItems[i].category == StoreItem.Category.Coins || displayCategory == StoreItem.Category.Coins || storeItems[i].category == displayCategory)
			{
				//如果是衣服
				if (storeItems [i].category == StoreItem.Category.Clothes
				    && (storeItems [i].storeItemID == "headband"
				    || storeItems [i].storeItemID == "chicken_hat"
				    || storeItems [i].storeItemID == "turtle_hat" 
                    || storeItems[i].storeItemID == "helmet_green")) {

					continue;
				}

				items.Add(storeItems[i]);
			}
		}
		return items;
	}

	/// <summary>
	/// Creates one item per frame and recomputes the scroll limit after each, so the list can
	/// scroll while it fills; the coin total is read only once, at the start.
	/// </summary>
	private System.Collections.IEnumerator Generate ()
	{
		int totalCoins = Wallet.GetCoins();
		coinsDisplay.text =  "r"+totalCoins.ToString();
		
		Vector3 position = startPosition;
		for(int i = 0; i < categoryItems.Count; ++i)
		{
			GenerateStoreItem(position, categoryItems[i]).UpdateStoreItem(totalCoins);
			position += itemSpacing;
			scroller.GenerateScrollLimit();
			yield return null;
		}
		
		UpdateStoreItems();	
	}

	public void LoadMenuAsync( UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption)
	{
		uiManager.StartCoroutine(LoadMenu(stackOption, tranitionOption, null));
	}
	
	public void LoadMenuAsync(UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption, StoreItem newFocusItem)
	{
		uiManager.StartCoroutine(LoadMenu(stackOption, tranitionOption, newFocusItem));
	}

	public static void LoadMenuAsyncStatic(UIMenu menu, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption)
	{
		LoadMenuAsyncStatic(menu, stackOption, tranitionOption, null);
	}
	public static void LoadMenuAsyncStatic(UIMenu menu, UIMenuManager.StackOptions stackOption,
	                                       UIMenuManager.TransitionOptions tranitionOption, StoreItem newFocusItem)
	{
		// Looks the menu up by name through the manager and uses that instance's StoreMenu, not
		// the component on the passed object.
		UIMenu myMenu = UIMenuManager.GetInstance().GetMenu(menu.name);
		if(myMenu != null)
		{
			StoreMenu myStoreMenu = myMenu.GetComponent<StoreMenu>();
			if(myStoreMenu != null)
			{
				myStoreMenu.LoadMenuAsync(stackOption, tranitionOption, newFocusItem);
			}
		}
	}

	IEnumerator LoadMenu(UIMenuManager.StackOptions stackOption,
	                     UIMenuManager.TransitionOptions tranitionOption, StoreItem newFocusItem)
	{
		// The loading-screen path waits out the transition delay, builds the list over several
		// frames and then pops the loading menu while moving to the store.
		if(!initialised && showLoadingScreen)
		{
			float delay = uiManager.TransitionToMenu(loadingMenu, UIMenuManager.TransitionType.Forward, stackOption, tranitionOption); //tranisition to loadScreen
			while(delay > 0)
			{
				delay -= DeltaRealtime.deltaRealtimeCapped;
				yield return null;
			}
			
			Store.RequestOnlineProductInformationIfNeeded();
			yield return StartCoroutine(Initialise(true));
			UpdateStoreItemsInternal();			
			uiManager.TransitionToMenu(storeMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop);
		}
		else
		{
			UpdateStoreItems();
			uiManager.TransitionToMenu(storeMenu, UIMenuManager.TransitionType.Forward, stackOption, tranitionOption);
		}

		// Focus is applied after the transition, so it also works when the list already existed.
		if(newFocusItem != null)
		{
			focusItem = newFocusItem;
			FocusOnStoreItem();
		}
	}

	public void SetFocusOnItem(StoreItem item)
	{
		focusItem = item;
		FocusOnStoreItem();
	}
	
	private StoreItem focusItem;

	/// <summary>
	/// Scrolls so the focus item's node sits at startPosition: an item at startPosition +
	/// 2*itemSpacing gives a scroll of -(2*itemSpacing). If no item matches, focusItem stays
	/// pending for the next call.
	/// </summary>
	private void FocusOnStoreItem()
	{
		if(focusItem != null)
		{
			StoreMenuItem[] menuItems = scroller.GetComponentsInChildren<StoreMenuItem>(true);
			for(int i = 0; i < menuItems.Length; ++i)
			{
				if(menuItems[i].StoreItem == focusItem)
				{
					scroller.SetScrollerPosition( -(menuItems[i].positionNode.transform.localPosition - startPosition), false );
					focusItem = null;
					break;
				}
			}
		}
	}

	public StoreMenuItem GetStoreMenuItemByStoreItem(StoreItem item)
	{
		StoreMenuItem[] menuItems = scroller.GetComponentsInChildren<StoreMenuItem>(true);
		for(int i = 0; i < menuItems.Length; ++i)
		{
			if(menuItems[i].StoreItem == item)
			{
				return menuItems[i];
			}
		}
		return null;
	}

	private void GenerateStoreItems()
	{
		Vector3 position = startPosition;
		for(int i = 0; i < categoryItems.Count; ++i)
		{
			
			GenerateStoreItem( position, categoryItems[i] );
			position += itemSpacing;
		}

		UpdateStoreItems();
		uiManager.StartCoroutine(LoadIcons());
	}
	
	System.Collections.IEnumerator LoadIcons()
	{
		if(storeItemsList != null)
		{
			for(int i = 0; i < storeItemsList.Count; ++i)
			{
				storeItemsList[i].LoadIcon();
				yield return null;
			}
		}
	}

	private StoreMenuItem GenerateStoreItem(Vector3 localPosition, StoreItem storeItem)
	{		
		// Instantiated at the parent's transform; StoreMenuItem.Initialise receives the row's
		// local position.
		GameObject desiredInstance = Instantiate( this.storeMenuItem, storeItemParent.position, storeItemParent.rotation) as GameObject;
		desiredInstance.transform.parent = storeItemParent;
		
		StoreMenuItem storeMenuItem = desiredInstance.GetComponent<StoreMenuItem>();
		
		storeMenuItem.Initialise(this, storeItem,  localPosition);
		storeItemsList.Add(storeMenuItem);
		
		return storeMenuItem;
	}

	public UIDragScroll scroller;
	
	void Awake()
	{
		singleInstance = this;
		
		uiManager = UIMenuManager.GetInstance ();
		// showLoadingScreen and destroyMenuOnDeactivate are true only when a test flag is set.
		destroyMenuOnDeactivate = testMenuDestroy;
		showLoadingScreen = destroyMenuOnDeactivate || testLoadingScreen;
		
		Store.onStoreDataLoaded += OnStoreDataLoaded;	
		Store.onVendorStoreItemDataReceived += OnVendorStoreItemDataReceived;
	}
	void OnDestroy()
	{
		Store.onStoreDataLoaded -= OnStoreDataLoaded;	
		Store.onVendorStoreItemDataReceived -= OnVendorStoreItemDataReceived;
	}
	
	private System.Collections.Generic.List <StoreMenuItem> storeItemsList;
	private System.Collections.Generic.List<StoreItem> categoryItems;
	
	public Transform storeItemParent;
	
	public TextMesh coinsDisplay;
	
	public void UpdateStoreItems()
	{
		Store.RequestOnlineProductInformationIfNeeded();
		UpdateStoreItemsInternal();
	}
	
	private void UpdateStoreItemsInternal()
	{
		// Starts a build on every refresh; it does nothing once initialised. The early return
		// covers a build that has not created any items yet.
		uiManager.StartCoroutine(Initialise(true));
		
		if(storeItemsList == null || storeItemsList.Count == 0)
		{
			return;
		}
		int totalCoins = Wallet.GetCoins();
		// Each row is refreshed against one coin total read here.
		coinsDisplay.text = "r"+totalCoins.ToString();
		for(int i = 0; i < storeItemsList.Count; ++i)
		{
			storeItemsList[i].UpdateStoreItem(totalCoins);
		}
	}
	
	private bool destroyMenuOnDeactivate = false;
	private bool showLoadingScreen = false;
	
	private bool testLoadingScreen = false;
	private bool testMenuDestroy = false;
	
	/// <summary>
	/// Vendor data only re-renders the rows; it does not request product information again.
	/// </summary>
	public void OnVendorStoreItemDataReceived()
	{
		if(initialised)
		{
			UpdateStoreItemsInternal();
		}
	}

	public void OnStoreDataLoaded()
	{
		if(initialised)
		{
			UpdateStoreItems();
		}
	}

	public static StoreMenu getInstance()
	{
		return singleInstance;
	}

	public void DeactivateMenu()
	{
		if(destroyMenuOnDeactivate)
		{
			FreeMenu();
		}
	}
	
	/// <summary>
	/// Stops every coroutine on the menu manager, including a Generate or LoadIcons still working
	/// on this list, before the items are destroyed.
	/// </summary>
	public void FreeMenu()
	{
		uiManager.StopAllCoroutines();
		initialised = false;
		if(storeItemsList == null)
		{
			return;
		}
		for(int i = 0; i < storeItemsList.Count; i++)
		{
			// Items are detached before DestroyImmediate; clearing the list afterwards leaves no
			// references to destroyed rows.
			storeItemsList[i].gameObject.transform.parent = null;
			DestroyImmediate(storeItemsList[i].gameObject);
		}
		storeItemsList.Clear();
	}
}
