/*
 * A store entry component that tracks how many units the player holds, decides whether the item
 * can be bought, and runs coin or native payments. On success it updates the counts, analytics,
 * the save trigger and, for weapons, the upgrade level stored in PlayerPrefs. Awake resolves
 * components, chooses usedCost and calls ResetItem; OnEnable loads weapon pricing; Start schedules
 * zhuangbei to re-equip the saved outfit. Selected either reports a selection or calls
 * StartPurchase, and success flows through PurchaseSuccessful, ChangeQuantityBy and FinishGift.
 * Native payment results arrive later through the pay callbacks, and Write/Read persist the counts
 * as tagged records.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Runtime.CompilerServices;


/// <summary>
/// Because of this attribute, Awake, OnEnable and OnDestroy also run in the editor, so PlayerPrefs
/// reads, the rank event subscription and ResetItem happen in edit mode as well.
/// </summary>
[ExecuteInEditMode]
public class StoreItem : MonoBehaviour
{

    #region Enums
    /// <summary>
    /// Category drives branching throughout the item: Weapons enables the per-weapon PlayerPrefs
    /// level logic and repricing, Clothes enables outfit equipping and bundled hat grants, Coins
    /// and Clothes always pass CanPurchase, and Supplies are capped at 99 held units.
    /// </summary>
    public enum Category
    {
        All,
        Coins,
        Weapons,
        Supplies,
        Clothes,
        Hidden
    };
    public enum CurrencyType
    {
        InGame,
        RealWorld
    };
    /// <summary>
    /// Owned counts as owned whatever the quantity (see GetOwned and ArePrerequisitesMet), and
    /// ResetItem grants it purchaseQuantity units. OnceOff hides the store price once any unit is
    /// held. Consumable real-world purchases are consumed with the vendor after success.
    /// </summary>
    public enum PurchaseType
    {
        OnceOff,
        Consumable,
        Owned
    };
    #endregion Enums


    #region Constants
    /// <summary>
    /// Default value of priceString until PriceString is assigned; GetStoreCostText compares
    /// against it to hide the price of a rank-locked real-money item that never received a price.
    /// </summary>
    private const string OFFLINE_STRING = "Sorry, offline.";
    /// <summary>
    /// Tags written before each value by Write and matched by Read, which dispatches on them and
    /// stops at ID_STORE_ITEM_END. Changing any of these strings makes previously saved records
    /// unreadable.
    /// </summary>
    private const string ID_QUANTITY = "ID_QUANTITY";
    private const string ID_QUANTITY_USED = "ID_QUANTITY_USED";
    private const string ID_EQUIPPED = "ID_EQUIPPED";
    private const string ID_STORE_ITEM_END = "ID_STORE_ITEM_END";
    #endregion

    #region Level
    /// <summary>
    /// When true, a RealWorld StartPurchase counts as completed immediately and runs
    /// PurchaseSuccessful without going through the vendor.
    /// </summary>
    private bool testOffline = false;

    public string storeItemID = string.Empty;
    public bool testStoreItem = false;
    /// <summary>
    /// Units added per successful purchase or Gift, units granted by ResetItem to Owned items, and
    /// a suffix on the analytics title when greater than 1.
    /// </summary>
    public int purchaseQuantity = 1;
    /**
     * 装备的等级
     */
    public int weaponlevel = 0;
    public Category category = Category.Coins;
    public CurrencyType currencyType = CurrencyType.InGame;
    public PurchaseType purchaseType = PurchaseType.OnceOff;
    /// <summary>
    /// Weapons overwrite both cost and costPaidVersion from NewDate.GunUpdateNeedCoins for the
    /// current level, in OnEnable and after each upgrade.
    /// </summary>
    public int cost;
    public int costPaidVersion;
    /// <summary>
    /// The price actually charged. InGame items use costPaidVersion when Contents.content is
    /// Content.Full and cost otherwise; RealWorld items use cost. It is recomputed in Awake and
    /// StartPurchase, not in StartSpecialPurchase.
    /// </summary>
    private int usedCost;
    public bool showConsumableQuantity = false;

    /// <summary>
    /// When set, every quantity read and write is forwarded to this item, so several entries share
    /// one count; the chain is followed recursively, so it must not loop back on itself.
    /// </summary>
    public StoreItem sharedQuantity = null;
    /// <summary>
    /// An Owned prerequisite counts as met even with zero units held. FinishGift sends OnUpgrade to
    /// each entry, so entries must be non-null.
    /// </summary>
    public StoreItem[] prerequisites = null; // Leave null if there are no predecessors (item it relies upon).
    /// <summary>
    /// Native payment product id; StartPurchase calls pay only when it is above zero, and
    /// PurchaseSuccessful passes it to the channel stat calls.
    /// </summary>
    public int payID = -1;
    #endregion

    //本地描述
    #region Language
    public string displayTitle;
    public string description;
    private bool saleItemValid = false;
    public string btnEventDetail = string.Empty;
    #endregion

    /// <summary>
    /// Write-only; GetStoreCostText reads the backing field directly.
    /// </summary>
    public string PriceString
    {
        set
        {
            priceString = value;
        }
    }
    private string priceString = OFFLINE_STRING;
    public string currencySymbol = string.Empty;

	//货币属性
	public bool SaleItemValid {
		// Awake sets this to true for InGame items; RealWorld items rely on the setter, and
		// StartPurchase only goes through the vendor when it is true.
		get {
			return this.saleItemValid;
		}
		set {
			this.saleItemValid = value;
		}
	}
	//图标
	/**
	* icon
	*/
	private Texture icon;
	public string iconAsset = string.Empty;

	public void LoadIcon()
	{
		// Looks up the texture in Resources under "StoreIcons/"; the result is null when the asset
		// is missing or is not a Texture.
		icon = Resources.Load("StoreIcons/" + this.iconAsset) as Texture;
	}

	/// <summary>
	/// Loads lazily. While the load keeps yielding null, every access retries Resources.Load.
	/// </summary>
	public Texture Icon {
		get {
			if (icon == null) {
				LoadIcon ();
			}

			return this.icon;
		}
	}


    public Material iconMaterial = null;

    //依赖
    #region Equipment
    public Equipment equipment = null;
    #endregion

    //奖励
    #region Gift
    public AudioClip purchaseSound = null;
    public AudioClip selectedSound = null;
    private AudioSource audioSource = null;
    /// <summary>
    /// When true, Awake subscribes OnRankedUp to the rank-up event, and OnDestroy must see the same
    /// value so that it removes the same handler.
    /// </summary>
    public bool rankLocked = false;
    public int unlockRanking;
    #endregion Gift

    #region Unity Mono
    #endregion Unity Mono

    /// <summary>
    /// Null or empty lists pass. Otherwise the first prerequisite that holds no units and is not
    /// Owned fails the check; for example, a Consumable prerequisite at quantity 0 returns false.
    /// </summary>
    public bool ArePrerequisitesMet()
    {
        if (prerequisites == null) return true;
        if (prerequisites.Length == 0) return true;
        for (int i=0; i < prerequisites.Length; i++)
        {
            if (prerequisites[i].GetQuantity() <= 0 && prerequisites[i].purchaseType != PurchaseType.Owned)
                return false;
        }
        return true;
    }

    public bool GetOwned()
    {
        // An Owned item always reports owned, even when its quantity has been reduced to zero.
        return (GetQuantity() > 0 || purchaseType == PurchaseType.Owned);
    }

    public int GetQuantity()
    {
        // Delegates to the shared item so all linked entries report the same count.
        if (sharedQuantity != null)
        {
            return sharedQuantity.GetQuantity();
        }
        return GetQuantityInternal();
    }

    private int GetQuantityInternal()
    {
        // Available units are quantity minus quantityUsed, clamped at zero; for example, 5 bought
        // and 7 used reads as 0 rather than -2.
        return Mathf.Max(0, (quantity - quantityUsed));
    }

    /// <summary>
    /// Sets the available count by storing newQuantity + quantityUsed; with 2 used, SetQuantity(3)
    /// stores 5, so GetQuantity returns 3. Unlike ChangeQuantityBy, it does not fire
    /// onQuantityChanged.
    /// </summary>
    public void SetQuantity(int newQuantity)
    {
        if (newQuantity >= 1)
        {
            Debug.Log("item count > 0");
        }
        if (sharedQuantity != null)
        {
            sharedQuantity.SetQuantity(newQuantity);
        }
        else
        {
            quantity = newQuantity + quantityUsed;
        }
    }

    public bool IsEquipped()
    {
        if (equipment == null) return false;
        return equipment.IsEquipped();
    }

    public void OnEquip()
    {

    }

    public void OnDequip()
    {

    }

    /// <summary>
    /// Acts only when the requested state differs from the current one, and does nothing when no
    /// Equipment component exists.
    /// </summary>
    public void SetEquipped(bool equppied)
    {
        if (equipment == null) return;
        if (equppied && !IsEquipped())
        {
            equipment.Equip(true);
        }
        else if (!equppied && equipment.IsEquipped())
        {
            equipment.Dequip(true);
        }
    }

    #region Unity Mono

    /// <summary>
    /// The order matters: the analytics title and usedCost are set before the rank subscription,
    /// and ResetItem runs last, so Owned items start with purchaseQuantity units and their
    /// listeners are notified.
    /// </summary>
    void Awake()
    {
        if (equipment == null) 
            equipment = GetComponent<Equipment>();

        if (audioSource == null)
            audioSource = gameObject.GetComponentInParents<AudioSource>();
        if (purchaseQuantity > 1)
        {
            // For example, displayTitle "Coins" with purchaseQuantity 5 becomes "Coins 5".
            analyticsEventDetailString = displayTitle + " " + purchaseQuantity.ToString();

        }
        else
        {
            analyticsEventDetailString = displayTitle;
        }
        if (currencyType == CurrencyType.InGame)
        {
			// Same cost selection as in StartPurchase; only InGame items are marked sale-valid
			// here.
			if (Contents.content == Content.Full) {
				usedCost = costPaidVersion;
			} else {
				usedCost = cost;
			}
            saleItemValid = true;
        }
        if (currencyType == CurrencyType.RealWorld)
        {
            usedCost = cost;
        }

        if (rankLocked)
        {
            // Paired with the unsubscribe in OnDestroy.
            RankXPBar.onRankedUp += OnRankedUp;
        }

        ResetItem();
    }

    /// <summary>
    /// Re-equips the outfit saved under TaoZhuangNumber. Only the item whose ID matches the stored
    /// number calls SetEquip, using the same mapping that SetEquip writes: 0 standard_skin, 1
    /// lenny, 2 camo_desert, 3 tuxedo, 4 turtle, 5 rambro. Nothing happens when the key is absent.
    /// </summary>
    private void zhuangbei()
    {

        if (PlayerPrefs.HasKey("TaoZhuangNumber"))
        {
            if (PlayerPrefs.GetInt("TaoZhuangNumber") == 3 && storeItemID == "tuxedo")
            {
                SetEquip();
            }
            else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 4 && storeItemID == "turtle")
            {
                SetEquip();
            }
            else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 5 && storeItemID == "rambro")
            {
                SetEquip();
            }
            else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 0 && storeItemID == "standard_skin")
            {
                SetEquip();
            }
            else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 1 && storeItemID == "lenny")
            {
                SetEquip();
            }
            else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 2 && storeItemID == "camo_desert")
            {
                SetEquip();
            }
        }
    }
    public void OnDestroy()
    {
        if (rankLocked)
        {
            RankXPBar.onRankedUp -= OnRankedUp;
        }
    }

    /// <summary>
    /// Items already owned are ignored. Otherwise the item is gifted without a purchase sound and a
    /// notification is shown once rank reaches unlockRanking - 1; with unlockRanking 5, rank 4
    /// unlocks it.
    /// </summary>
    public void OnRankedUp(int rank)
    {
        if (GetOwned()) return;
        if (rank >= unlockRanking - 1)
        {
            Gift();
            NotificationManager.GetInstance().ShowUnlockedNotification(this);
        }
    }

    /// <summary>
    /// Returns the price last chosen by Awake or StartPurchase, not a freshly computed one.
    /// </summary>
    public int GetCost()
    {
        return usedCost;
    }
    #endregion Unity Mono








    private UIMenuManager uiManager = null;
    private InAppVendor inAppVendor = null;
    /// <summary>
    /// Menu pushed when SpendCoins reports that the wallet cannot cover usedCost.
    /// </summary>
    private string notEnoughCoinsMenu = "NotEnoughCoins";
    /// <summary>
    /// Keeps this placeholder until Awake builds the title-based string.
    /// </summary>
    private string analyticsEventDetailString = "Store Item";

    /// <summary>
    /// Cumulative counters: quantity grows on gains and quantityUsed on spends, and the available
    /// count is their difference. ChangeQuantityBy and Read keep quantity &gt;= quantityUsed.
    /// </summary>
    private int quantity = 0;
    private int quantityUsed = 0;

    /// <summary>
    /// Receives the effective count from ChangeQuantityBy and from Read at the end marker;
    /// SetQuantity and the resets in ResetItem do not fire it directly.
    /// </summary>
    public System.Action<int> onQuantityChanged = null;

    /// <summary>
    /// Static, so shared by all items: set by StartSpecialPurchaseEx and cleared by the
    /// two-argument PurchaseSuccessful.
    /// </summary>
    public static int nExtraBonusCoins;

    #region Unity Mono

    void Start()
    {
        uiManager = UIMenuManager.GetInstance();
        // zhuangbei is invoked by name after half a second, so renaming that method would silently
        // break the re-equip.
        Invoke("zhuangbei", 0.5f);

    }


    /// <summary>
    /// Weapons only: loads the saved upgrade level (pistol defaults to 0, every other listed weapon
    /// to -1), then switches the item to coin pricing and takes the cost of that level from
    /// NewDate.GunUpdateNeedCoins.
    /// </summary>
    void OnEnable()
    {


        if (category == Category.Weapons)
        {

            switch (storeItemID)
            {
                case "pistol":
                    weaponlevel = PlayerPrefs.GetInt("PistolPropertyLevel", 0);

                    break;
                case "shotgun":
                    weaponlevel = PlayerPrefs.GetInt("ShotgunPropertyLevel", -1);

                    break;

                case "uzi":
                    weaponlevel = PlayerPrefs.GetInt("UziPropertyLevel", -1);

                    break;
                case "p90":
                    weaponlevel = PlayerPrefs.GetInt("SG90PropertyLevel", -1);

                    break;

                case "rifle":
                    weaponlevel = PlayerPrefs.GetInt("RiflePropertyLevel", -1);

                    break;
                case "light_machine_gun":
                    weaponlevel = PlayerPrefs.GetInt("LightGunPropertyLevel", -1);

                    break;

                case "auto_launcher":
                    weaponlevel = PlayerPrefs.GetInt("AutoLauncherPropertyLevel", -1);
                    break;
                case "plasma_rifle":
                    weaponlevel = PlayerPrefs.GetInt("PlasmaPropertyLevel", -1);

                    break;
                case "chicken_launcher":
                    weaponlevel = PlayerPrefs.GetInt("ChickenLauncherPropertyLevel", -1);

                    break;
                case "minigun":
                    weaponlevel = PlayerPrefs.GetInt("ChainGunPropertyLevel", -1);

                    break;
                case "silenced_pistol":
                    weaponlevel = PlayerPrefs.GetInt("SilencedPistolPropertyLevel", -1);

                    break;
                case "automatic_shotgun":
                    weaponlevel = PlayerPrefs.GetInt("AutoShotGunPropertyLevel", -1);

                    break;
                case "auto_sniper":
                    weaponlevel = PlayerPrefs.GetInt("AutoSniperPropertyLevel", -1);

                    break;
                case "quadzooka":
                    weaponlevel = PlayerPrefs.GetInt("QuadzookaPropertyLevel", -1);
                    break;
                default:
                    break;
            }

            // A negative level (no saved level for a non-pistol weapon) stops here and keeps the
            // inspector pricing. An unlisted ID keeps whatever weaponlevel already held.
            if (weaponlevel < 0)
            {
                return;
            }

            if (currencyType == CurrencyType.RealWorld)
            {
                currencyType = CurrencyType.InGame;
            }
            // Any exception, such as a level beyond the end of the cost table, is swallowed and
            // the previous costs remain.
            try
            {
                cost = NewDate.GunUpdateNeedCoins[weaponlevel];
                costPaidVersion = NewDate.GunUpdateNeedCoins[weaponlevel];
            }
            catch (Exception)
            {

            }
        }


    }
    #endregion Unity Mono

    public void Initialise(InAppVendor vendor)
    {
        inAppVendor = vendor;
    }

    /// <summary>
    /// Default receiver for native pay results. A positive value counts as success: an outfit first
    /// grants its bundled hat item (tuxedo to chicken_hat, rambro to headband, turtle to
    /// turtle_hat), then this item completes and the store list refreshes. Any other value pushes
    /// the FailPay menu.
    /// </summary>
    private void defaultPayCallback(int success)
    {
        print("StoreItem: defaultPayCallback->" + success);
        StoreMenuItem.HideCurrentConfirm();
        if (success > 0)
        {
            if (category == Category.Clothes)
            {
                switch (storeItemID)
                {
                    case "tuxedo":
                        StoreItem chickenHat = Store.GetStoreItem("chicken_hat");
                        chickenHat.PurchaseSuccessful(chickenHat.purchaseQuantity);
                        break;

                    case "rambro":
                        StoreItem headband = Store.GetStoreItem("headband");
                        headband.PurchaseSuccessful(headband.purchaseQuantity);
                        break;
                    case "turtle":
                        StoreItem turtleHat = Store.GetStoreItem("turtle_hat");
                        turtleHat.PurchaseSuccessful(turtleHat.purchaseQuantity);
                        break;
                }
            }
            PurchaseSuccessful(purchaseQuantity);
            StoreMenu.getInstance().UpdateStoreItems();
        }
        else
        {
            UIMenuManager.GetInstance().TransitionToMenu("FailPay",
                                                                    UIMenuManager.TransitionType.Forward,
                                                                    UIMenuManager.StackOptions.Push,
                                                                    UIMenuManager.TransitionOptions.TransitionBoth);
        }
    }
    /// <summary>
    /// Default receiver for payex results, following the same success and failure flow as
    /// defaultPayCallback.
    /// </summary>
    private void defaultPayCallbackex(int success ,int extraBonus)
    {
        print("StoreItem: defaultPayCallback->" + success);
        StoreMenuItem.HideCurrentConfirm();
        if (success > 0)
        {
            if (category == Category.Clothes)
            {
                switch (storeItemID)
                {
                    case "tuxedo":
                        StoreItem chickenHat = Store.GetStoreItem("chicken_hat");
                        chickenHat.PurchaseSuccessful(chickenHat.purchaseQuantity);
                        break;

                    case "rambro":
                        StoreItem headband = Store.GetStoreItem("headband");
                        headband.PurchaseSuccessful(headband.purchaseQuantity);
                        break;
                    case "turtle":
                        StoreItem turtleHat = Store.GetStoreItem("turtle_hat");
                        turtleHat.PurchaseSuccessful(turtleHat.purchaseQuantity);
                        break;
                }
            }
            PurchaseSuccessful(purchaseQuantity);
            StoreMenu.getInstance().UpdateStoreItems();
        }
        else
        {
            UIMenuManager.GetInstance().TransitionToMenu("FailPay",
                                                                    UIMenuManager.TransitionType.Forward,
                                                                    UIMenuManager.StackOptions.Push,
                                                                    UIMenuManager.TransitionOptions.TransitionBoth);
        }
    }
    /// <summary>
    /// Returns true only when the purchase completes synchronously: coins were spent, or
    /// testOffline is set. Native pay and vendor requests report their outcome later, so for them
    /// this returns false, and completion comes through the callback or defaultPayCallback.
    /// </summary>
    public bool StartPurchase(Action<int> callback)
    {
        bool purchaseResult = false;

        if (currencyType == CurrencyType.InGame)
        {
			// The cost is re-resolved here so that changes made by OnEnable or by an upgrade since
			// Awake are charged.
			if (Contents.content == Content.Full) {
				usedCost = costPaidVersion;
			} else {
				usedCost = cost;
			}
            purchaseResult = Wallet.SpendCoins(usedCost);
            if (!purchaseResult)
            {
                uiManager.TransitionToMenu(notEnoughCoinsMenu,
                                            UIMenuManager.TransitionType.Back,
                                            UIMenuManager.StackOptions.Push,
                                            UIMenuManager.TransitionOptions.TransitionBoth);
            }
        }
        else if (currencyType == CurrencyType.RealWorld)
        {
            if (payID > 0)
            {
                // A null callback falls back to defaultPayCallback, which itself calls
                // PurchaseSuccessful on success.
                nativeJNI.GetInstance().pay(payID, callback != null ? callback : defaultPayCallback);
            }
            if (testOffline)
            {
                purchaseResult = true;
            }
            else if (saleItemValid && inAppVendor != null)
            {
                TriggerAnalyticsEvent("Attempt_Event", "Attempt: Purchase");
                inAppVendor.PurchaseProduct(storeItemID, purchaseQuantity);
            }
            else
            {
                TriggerAnalyticsEvent("Failure_Event", "Failure: Purchase");
            }
        }

        if (purchaseResult)
        {

            // Outfits grant their bundled hat item before the outfit itself completes, matching
            // the pay callbacks.
            if (category == Category.Clothes)
            {
                switch (storeItemID)
                {
                    case "tuxedo":
                        StoreItem chickenHat = Store.GetStoreItem("chicken_hat");
                        chickenHat.PurchaseSuccessful(chickenHat.purchaseQuantity);
                        break;

                    case "rambro":
                        StoreItem headband = Store.GetStoreItem("headband");
                        headband.PurchaseSuccessful(headband.purchaseQuantity);
                        break;
                    case "turtle":
                        StoreItem turtleHat = Store.GetStoreItem("turtle_hat");
                        turtleHat.PurchaseSuccessful(turtleHat.purchaseQuantity);
                        break;
                }
            }
            PurchaseSuccessful(purchaseQuantity);
            
        }
        return purchaseResult;
    }
    /// <summary>
    /// 特殊购买（带额外赠送金币）
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public bool StartSpecialPurchaseEx(int id,Action<int,int> callback,int nExtraBonus)
    {
		// Stores the id and bonus in the statics codeid and nExtraBonusCoins, which are cleared by
		// the two-argument PurchaseSuccessful. It always returns false because completion arrives
		// through the callback or defaultPayCallbackex.
		codeid = id;
             nExtraBonusCoins = nExtraBonus;
		if (id > 0)
		{
             nativeJNI.GetInstance().payex(id, callback != null ? callback : defaultPayCallbackex, nExtraBonus);
		}
		

        return false;
    }

    /// <summary>
    /// Charges the cached usedCost without recomputing it. The RealWorld branch hands off to native
    /// pay and returns false immediately.
    /// </summary>
    public bool StartSpecialPurchase(int id, Action<int> callback)
    {
        bool purchaseResult = false;
        if (currencyType == CurrencyType.InGame)
        {
            purchaseResult = Wallet.SpendCoins(usedCost);
            if (!purchaseResult)
            {
                uiManager.TransitionToMenu(notEnoughCoinsMenu,
                                            UIMenuManager.TransitionType.Back,
                                            UIMenuManager.StackOptions.Push,
                                            UIMenuManager.TransitionOptions.TransitionBoth);
            }

        }
        else if (currencyType == CurrencyType.RealWorld)
        {
            if (payID > 0)
            {
                nativeJNI.GetInstance().pay(id, callback != null ? callback : defaultPayCallback);
            }
            return false;
        }
        if (purchaseResult)
        {

            if (category == Category.Clothes)
            {
                switch (storeItemID)
                {
                    case "tuxedo":
                        StoreItem chickenHat = Store.GetStoreItem("chicken_hat");
                        chickenHat.PurchaseSuccessful(chickenHat.purchaseQuantity);
                        break;

                    case "rambro":
                        StoreItem headband = Store.GetStoreItem("headband");
                        headband.PurchaseSuccessful(headband.purchaseQuantity);
                        break;
                    case "turtle":
                        StoreItem turtleHat = Store.GetStoreItem("turtle_hat");
                        turtleHat.PurchaseSuccessful(turtleHat.purchaseQuantity);
                        break;
                }
            }
            
            PurchaseSuccessful(purchaseQuantity);
        }
        return purchaseResult;
    }

    /// <summary>
    /// Any non-weapon item with nothing held passes through isweaponCanUp, and Clothes and Coins
    /// always pass. When this is false, Selected treats the click as a selection instead of a
    /// purchase.
    /// </summary>
    public bool CanPurchase()
    {
        return isweaponCanUp() || category == Category.Clothes || category == Category.Coins || CanPurchaseSupply();
    }
    /// <summary>
    /// Only Supplies can pass, and only below the 99-unit cap; 98 held returns true and 99 returns
    /// false.
    /// </summary>
    public bool CanPurchaseSupply()
    {
        bool canPurchase = false;

        if (category == Category.Supplies)
        {
            if (GetQuantity() >= 99)
            {
                canPurchase = false;
            }
            else
            {
                canPurchase = true;
            }
        }
        return canPurchase;
    }

    /// <summary>
    /// For a listed weapon, returns true while the saved level is below the last index of its
    /// property table; with a 5-entry table, levels up to 3 can upgrade and 4 is the maximum. It
    /// also overwrites weaponlevel as a side effect. Unlisted weapon IDs return true, and
    /// non-weapons return true only when no units are held.
    /// </summary>
    public bool isweaponCanUp()
    {
        if (category == Category.Weapons)
        {

            switch (storeItemID)
            {
                case "pistol":
                    weaponlevel = PlayerPrefs.GetInt("PistolPropertyLevel", 0);

                    return weaponlevel < NewDate.PistolProperty.Length - 1;

                case "shotgun":
                    weaponlevel = PlayerPrefs.GetInt("ShotgunPropertyLevel", -1);

                    return weaponlevel < NewDate.ShotgunProperty.Length - 1;

                case "uzi":
                    weaponlevel = PlayerPrefs.GetInt("UziPropertyLevel", -1);

                    return weaponlevel < NewDate.UziProperty.Length - 1;
                case "p90":
                    weaponlevel = PlayerPrefs.GetInt("SG90PropertyLevel", -1);

                    return weaponlevel < NewDate.SG90Property.Length - 1;


                case "rifle":
                    weaponlevel = PlayerPrefs.GetInt("RiflePropertyLevel", -1);

                    return weaponlevel < NewDate.RifleProperty.Length - 1;

                case "light_machine_gun":
                    weaponlevel = PlayerPrefs.GetInt("LightGunPropertyLevel", -1);

                    return weaponlevel < NewDate.LightGunProperty.Length - 1;
                case "auto_launcher":
                    weaponlevel = PlayerPrefs.GetInt("AutoLauncherPropertyLevel", -1);

                    return weaponlevel < NewDate.AutoLauncherProperty.Length - 1;

                case "plasma_rifle":
                    weaponlevel = PlayerPrefs.GetInt("PlasmaPropertyLevel", -1);

                    return weaponlevel < NewDate.PlasmaProperty.Length - 1;

                case "chicken_launcher":
                    weaponlevel = PlayerPrefs.GetInt("ChickenLauncherPropertyLevel", -1);

                    return weaponlevel < NewDate.ChickenLauncherProperty.Length - 1;

                case "minigun":
                    weaponlevel = PlayerPrefs.GetInt("ChainGunPropertyLevel", -1);

                    return weaponlevel < NewDate.ChainGunProperty.Length - 1;
                case "silenced_pistol":
                    weaponlevel = PlayerPrefs.GetInt("SilencedPistolPropertyLevel", -1);

                    return weaponlevel < NewDate.SilencedPistolProperty.Length - 1;

                case "automatic_shotgun":
                    weaponlevel = PlayerPrefs.GetInt("AutoShotGunPropertyLevel", -1);

                    return weaponlevel < NewDate.AutoShotGunProperty.Length - 1;

                case "auto_sniper":
                    weaponlevel = PlayerPrefs.GetInt("AutoSniperPropertyLevel", -1);

                    return weaponlevel < NewDate.AutoSniperProperty.Length - 1;

                case "quadzooka":
                    weaponlevel = PlayerPrefs.GetInt("QuadzookaPropertyLevel", -1);
                    return weaponlevel < NewDate.QuadzookaProperty.Length - 1;
                default:
                    break;
            }
        }
        else
        {
            if (GetQuantity() <= 0)
                return true;
            else
                return false;
        }

        return true;
    }

    /// <summary>
    /// 调用这个方法，来装备。
    /// </summary>
    public void SetEquip()
    {
        // Clothes persist the outfit number in Store.TaoZhuangNumber and PlayerPrefs (the numbers
        // zhuangbei reads back), and the tuxedo, rambro and turtle outfits also select their
        // bundled hat item. Every category then sends OnStoreItemSelected to itself.
        if (category == Category.Clothes)
        {
            switch (storeItemID)
            {
                case "tuxedo":
                    Store.TaoZhuangNumber = 3;
                    PlayerPrefs.SetInt("TaoZhuangNumber", Store.TaoZhuangNumber);

                    StoreItem chickenHat = Store.GetStoreItem("chicken_hat");
                    chickenHat.gameObject.SendMessage("OnStoreItemSelected", chickenHat, SendMessageOptions.DontRequireReceiver);
                    break;

                case "rambro":
                    Store.TaoZhuangNumber = 5;
                    PlayerPrefs.SetInt("TaoZhuangNumber", Store.TaoZhuangNumber);

                    StoreItem headband = Store.GetStoreItem("headband");
                    headband.gameObject.SendMessage("OnStoreItemSelected", headband, SendMessageOptions.DontRequireReceiver);
                    break;
                case "turtle":
                    Store.TaoZhuangNumber = 4;
                    PlayerPrefs.SetInt("TaoZhuangNumber", Store.TaoZhuangNumber);

                    StoreItem turtleHat = Store.GetStoreItem("turtle_hat");
                    turtleHat.gameObject.SendMessage("OnStoreItemSelected", turtleHat, SendMessageOptions.DontRequireReceiver);
                    break;
                case "camo_desert":
                    Store.TaoZhuangNumber = 2;
                    PlayerPrefs.SetInt("TaoZhuangNumber", Store.TaoZhuangNumber);

                    break;
                case "lenny":
                    Store.TaoZhuangNumber = 1;
                    PlayerPrefs.SetInt("TaoZhuangNumber", Store.TaoZhuangNumber);
                    break;
                case "standard_skin":
                    Store.TaoZhuangNumber = 0;
                    PlayerPrefs.SetInt("TaoZhuangNumber", Store.TaoZhuangNumber);
                    break;
            }
        }
        //装备上
        SendMessage("OnStoreItemSelected", this, SendMessageOptions.DontRequireReceiver);
    }

    public void Selected()
    {
        // The selection analytics event fires only when btnEventDetail is non-empty.
        if (btnEventDetail != null && !btnEventDetail.Equals(string.Empty))
        {
            ItemSelectedTriggerAnalyticsEvent(btnEventDetail, btnEventDetail);
        }
		// Items that cannot be purchased are selected instead: the selection message is sent and
		// the selected sound restarts from the beginning if a source and clip exist.
		if (!CanPurchase ())

        {
            SendMessage("OnStoreItemSelected", this, SendMessageOptions.DontRequireReceiver);
            if (this.audioSource != null && this.selectedSound != null)
            {
                this.audioSource.Stop();
                this.audioSource.clip = selectedSound;
                this.audioSource.Play();
            }
            return;
        }
        StartPurchase(null);
    }

    /// <summary>
    /// Positive changes add to quantity and negative changes add their size to quantityUsed, then
    /// quantity is raised to at least quantityUsed. For example, with quantity 3 and 1 used, a
    /// change of -4 gives 5 used and quantity 5, so 0 available. A shared item forwards the change,
    /// and this item's listener still fires afterwards.
    /// </summary>
    private void ChangeQuantityBy(int additionQuantity)
    {
        if (sharedQuantity != null)
        {
            sharedQuantity.ChangeQuantityBy(additionQuantity);
        }
        else
        {
            if (additionQuantity > 0)
            {
                quantity += additionQuantity;
            }
            else if (additionQuantity < 0)
            {
                quantityUsed += Mathf.Abs(additionQuantity);
            }
            quantity = Mathf.Max(0, quantity);
            quantityUsed = Mathf.Max(0, quantityUsed);

            if (quantity < quantityUsed)
            {
                quantity = quantityUsed;
            }
        }

        if (onQuantityChanged != null)
        {
            onQuantityChanged(GetQuantity());
        }
    }

    /// <summary>
    /// Grants purchaseQuantity units with no purchase sound.
    /// </summary>
    public void Gift()
    {
        Gift(false, purchaseQuantity);
    }

    public void Gift(bool playPurchasedSound, int quantity)
    {
        ChangeQuantityBy(quantity);
        FinishGift(playPurchasedSound);
    }

    /// <summary>
    /// Plays the purchase sound if asked, sends OnStoreItemPurchased to this object and OnUpgrade
    /// to each prerequisite, then triggers the save event so the new counts are persisted.
    /// </summary>
    private void FinishGift(bool playPurchasedSound)
    {
        if (playPurchasedSound && this.audioSource != null)
        {
            this.audioSource.Stop();
            this.audioSource.clip = purchaseSound;
            this.audioSource.Play();
        }
        SendMessage("OnStoreItemPurchased", this, SendMessageOptions.DontRequireReceiver);
        if (prerequisites != null)
        {
            for (int i = 0; i < prerequisites.Length; i++)
            {
                prerequisites[i].SendMessage("OnUpgrade", this, SendMessageOptions.DontRequireReceiver);
            }
        }
        SaveGameManager.Trigger(SaveGameManager.onStoreItemPurchasedEvent, false);
    }

    /// <summary>
    /// The order of steps: add units, record channel and analytics data, report the achievement,
    /// finish as a gift with sound, consume real-world consumables, then advance a weapon's saved
    /// level and reprice it.
    /// </summary>
    public void PurchaseSuccessful(int purchasedQuantity)
    {
        ChangeQuantityBy(purchasedQuantity);
        if (currencyType == CurrencyType.RealWorld)
        {
            Store.CompletedPurchase();
			// On this channel, the coin or prop stat call is chosen by whether a PurchaseCoins
			// component sits on this object, and it is skipped while
			// DemoScreen.isLibaoPurchaseSuccess is set.
			if (nativeJNI.GetInstance().is360Channel) {
				if (DemoScreen.isLibaoPurchaseSuccess) {
				}else{
				if (transform.GetComponent<PurchaseCoins> () != null) {
					nativeJNI.GetInstance().QhStatCoinPay (payID);
				} else {
							nativeJNI.GetInstance().QhStatPropPay (payID);
				}
				}
			} 
            Umeng.GA.Pay(cost, Umeng.GA.PaySource.Source10, btnEventDetail, purchaseQuantity, cost * 1000);
        }
        else if (currencyType == CurrencyType.InGame)
        {
            Umeng.GA.Buy(btnEventDetail, purchaseQuantity, cost);
        }
        TriggerAnalyticsEvent("Success_Event", "Success: Purchase");
        InGameAchievementManager.ReportAchievement("armory_purchase", 1);
        FinishGift(true);
        if (purchaseType == PurchaseType.Consumable &&
            currencyType == CurrencyType.RealWorld &&
            inAppVendor != null)
        {
            inAppVendor.ConsumeProduct(storeItemID);
        }


        if (category == Category.Weapons)
        {

            //行为，改变本地存储的等级

            switch (storeItemID)
            {
                case "pistol":
                    // The pistol starts from 0 and the other weapons from -1, so a first shotgun
                    // purchase moves its level from -1 to 0.
                    weaponlevel = PlayerPrefs.GetInt("PistolPropertyLevel", 0);

                    weaponlevel++;

                    PlayerPrefs.SetInt("PistolPropertyLevel", weaponlevel);
                    break;

                case "shotgun":
                    weaponlevel = PlayerPrefs.GetInt("ShotgunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("ShotgunPropertyLevel", weaponlevel);
                    break;

                case "uzi":
                    weaponlevel = PlayerPrefs.GetInt("UziPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("UziPropertyLevel", weaponlevel);
                    break;

                case "p90":
                    weaponlevel = PlayerPrefs.GetInt("SG90PropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("SG90PropertyLevel", weaponlevel);
                    break;

                case "rifle":
                    weaponlevel = PlayerPrefs.GetInt("RiflePropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("RiflePropertyLevel", weaponlevel);
                    break;

                case "light_machine_gun":
                    weaponlevel = PlayerPrefs.GetInt("LightGunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("LightGunPropertyLevel", weaponlevel);
                    break;

                case "auto_launcher":
                    weaponlevel = PlayerPrefs.GetInt("AutoLauncherPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("AutoLauncherPropertyLevel", weaponlevel);
                    break;

                case "plasma_rifle":
                    weaponlevel = PlayerPrefs.GetInt("PlasmaPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("PlasmaPropertyLevel", weaponlevel);
                    break;

                case "chicken_launcher":
                    weaponlevel = PlayerPrefs.GetInt("ChickenLauncherPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("ChickenLauncherPropertyLevel", weaponlevel);
                    break;

                case "minigun":
                    weaponlevel = PlayerPrefs.GetInt("ChainGunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("ChainGunPropertyLevel", weaponlevel);
                    break;
                case "silenced_pistol":
                    weaponlevel = PlayerPrefs.GetInt("SilencedPistolPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("SilencedPistolPropertyLevel", weaponlevel);
                    break;

                case "automatic_shotgun":
                    weaponlevel = PlayerPrefs.GetInt("AutoShotGunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("AutoShotGunPropertyLevel", weaponlevel);
                    break;

                case "auto_sniper":
                    weaponlevel = PlayerPrefs.GetInt("AutoSniperPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("AutoSniperPropertyLevel", weaponlevel);
                    break;

                case "quadzooka":
                    weaponlevel = PlayerPrefs.GetInt("QuadzookaPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("QuadzookaPropertyLevel", weaponlevel);
                    break;
                default:
                    break;
            }
            // After an upgrade the item is always priced in coins, and the next cost comes from
            // the new level. If the new level is past the end of the table, the exception is
            // swallowed and the previous cost stays.
            Store.onUpgradeWeapon();
            if (currencyType == CurrencyType.RealWorld)
            {
                currencyType = CurrencyType.InGame;
            }

            try
            {
                cost = NewDate.GunUpdateNeedCoins[weaponlevel];
                costPaidVersion = NewDate.GunUpdateNeedCoins[weaponlevel];
            }
            catch (Exception)
            {

            }
        }
    }


    /// <summary>
    /// Same as the single-argument overload, but also adds nExtraBonus coins to the wallet and
    /// saves it, then clears the static codeid and nExtraBonusCoins set by StartSpecialPurchaseEx.
    /// </summary>
    public void PurchaseSuccessful(int purchasedQuantity,int nExtraBonus)
    {
        ChangeQuantityBy(purchasedQuantity);
        if (currencyType == CurrencyType.RealWorld)
        {
            Store.CompletedPurchase();
			if (nativeJNI.GetInstance().is360Channel) {
				if (DemoScreen.isLibaoPurchaseSuccess) {
				}else{
				if (transform.GetComponent<PurchaseCoins> () != null) {
					nativeJNI.GetInstance().QhStatCoinPay (payID);
				} else {
							nativeJNI.GetInstance().QhStatPropPay (payID);
				}
				}
			} 
            Umeng.GA.Pay(cost, Umeng.GA.PaySource.Source10, btnEventDetail, purchaseQuantity, cost * 1000);
        }
        else if (currencyType == CurrencyType.InGame)
        {
            Umeng.GA.Buy(btnEventDetail, purchaseQuantity, cost);
        }
        TriggerAnalyticsEvent("Success_Event", "Success: Purchase");
        InGameAchievementManager.ReportAchievement("armory_purchase", 1);
        FinishGift(true);

        Wallet.AddCoins(nExtraBonus);
        Wallet.SaveWallet();
        if (purchaseType == PurchaseType.Consumable &&
            currencyType == CurrencyType.RealWorld &&
            inAppVendor != null)
        {
            inAppVendor.ConsumeProduct(storeItemID);
        }
        codeid = 0;
        nExtraBonusCoins = 0;

        if (category == Category.Weapons)
        {

            //行为，改变本地存储的等级

            switch (storeItemID)
            {
                case "pistol":
                    weaponlevel = PlayerPrefs.GetInt("PistolPropertyLevel", 0);

                    weaponlevel++;

                    PlayerPrefs.SetInt("PistolPropertyLevel", weaponlevel);
                    break;

                case "shotgun":
                    weaponlevel = PlayerPrefs.GetInt("ShotgunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("ShotgunPropertyLevel", weaponlevel);
                    break;

                case "uzi":
                    weaponlevel = PlayerPrefs.GetInt("UziPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("UziPropertyLevel", weaponlevel);
                    break;

                case "p90":
                    weaponlevel = PlayerPrefs.GetInt("SG90PropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("SG90PropertyLevel", weaponlevel);
                    break;

                case "rifle":
                    weaponlevel = PlayerPrefs.GetInt("RiflePropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("RiflePropertyLevel", weaponlevel);
                    break;

                case "light_machine_gun":
                    weaponlevel = PlayerPrefs.GetInt("LightGunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("LightGunPropertyLevel", weaponlevel);
                    break;

                case "auto_launcher":
                    weaponlevel = PlayerPrefs.GetInt("AutoLauncherPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("AutoLauncherPropertyLevel", weaponlevel);
                    break;

                case "plasma_rifle":
                    weaponlevel = PlayerPrefs.GetInt("PlasmaPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("PlasmaPropertyLevel", weaponlevel);
                    break;

                case "chicken_launcher":
                    weaponlevel = PlayerPrefs.GetInt("ChickenLauncherPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("ChickenLauncherPropertyLevel", weaponlevel);
                    break;

                case "minigun":
                    weaponlevel = PlayerPrefs.GetInt("ChainGunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("ChainGunPropertyLevel", weaponlevel);
                    break;
                case "silenced_pistol":
                    weaponlevel = PlayerPrefs.GetInt("SilencedPistolPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("SilencedPistolPropertyLevel", weaponlevel);
                    break;

                case "automatic_shotgun":
                    weaponlevel = PlayerPrefs.GetInt("AutoShotGunPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("AutoShotGunPropertyLevel", weaponlevel);
                    break;

                case "auto_sniper":
                    weaponlevel = PlayerPrefs.GetInt("AutoSniperPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("AutoSniperPropertyLevel", weaponlevel);
                    break;

                case "quadzooka":
                    weaponlevel = PlayerPrefs.GetInt("QuadzookaPropertyLevel", -1);

                    weaponlevel++;
                    PlayerPrefs.SetInt("QuadzookaPropertyLevel", weaponlevel);
                    break;
                default:
                    break;
            }
            Store.onUpgradeWeapon();
            if (currencyType == CurrencyType.RealWorld)
            {
                currencyType = CurrencyType.InGame;
            }

            try
            {
                cost = NewDate.GunUpdateNeedCoins[weaponlevel];
                costPaidVersion = NewDate.GunUpdateNeedCoins[weaponlevel];
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Removes one unit through ChangeQuantityBy(-1), passes refundQuantity on in the
    /// OnStoreItemRefunded message, and triggers a save.
    /// </summary>
    public void PurchaseRefunded(int refundQuantity)
    {
        ChangeQuantityBy(-1);
        SendMessage("OnStoreItemRefunded", refundQuantity, SendMessageOptions.DontRequireReceiver);
        SaveGameManager.Trigger(SaveGameManager.onStoreItemPurchasedEvent, false);
    }

    public void PurchasesFailed(int quantity)
    {
    }

    /// <summary>
    /// Clears both counters; Owned items then receive purchaseQuantity units through
    /// ChangeQuantityBy, which notifies listeners.
    /// </summary>
    public void ResetItem()
    {
        quantity = 0;
        quantityUsed = 0;
        if (purchaseType == PurchaseType.Owned)
        {
            ChangeQuantityBy(purchaseQuantity);
        }
    }

    /// <summary>
    /// Builds a one-letter currency prefix followed by usedCost, and an empty string for any other
    /// currency value.
    /// </summary>
    public string GetCostText()
    {
        if (currencyType == CurrencyType.InGame)
        {
            return ("r" + usedCost);
        }
        else if (currencyType == CurrencyType.RealWorld)
        {

            return ("y" + usedCost);
        }
        return string.Empty;
    }

    /// <summary>
    /// Empty for an OnceOff item already held, for Owned items and for InGame items. A RealWorld
    /// item shows currencySymbol followed by the price, unless it is rank-locked and still has the
    /// default string.
    /// </summary>
    public string GetStoreCostText()
    {
        if (((purchaseType == PurchaseType.OnceOff && GetQuantity() > 0) || purchaseType == PurchaseType.Owned))
        {
            return string.Empty;
        }
        else if (currencyType == CurrencyType.RealWorld)
        {
            if (priceString == OFFLINE_STRING && rankLocked)
            {
                return string.Empty;
            }
            return (currencySymbol + priceString);
        }

        return string.Empty;
    }

    /// <summary>
    /// Consumes one unit when any are held. The spin_again item also attempts a purchase, and a
    /// successful one consumes a unit too; for example, with none held and purchaseQuantity 1, the
    /// purchase adds 1 and the use removes it, returning true.
    /// </summary>
    public bool UseItem()
    {
        bool freeItemUsed = false;
        if (GetQuantity() > 0)
        {
            freeItemUsed = true;
        }
        if (storeItemID == "spin_again")
        {
            if (StartPurchase(null))
            {
                freeItemUsed = true;
            }
        }
        if (freeItemUsed)
        {
            ChangeQuantityBy(-1);
        }

        return freeItemUsed;
    }

	/// <summary>
	/// 所看到的购买。
	/// </summary>
	public bool UseContinueItem(Action<int> callback)
    {
        // Requests native pay 34 when the current level is a briefing or the mode is not Story;
        // the payment outcome reaches the caller only through callback.
        bool freeItemUsed = false;

        PersistantLevelDataManager persistantLevelDataManager = PersistantLevelDataManager.GetInstance();
        GameModes gameMode = GameModeManager.GetGameMode();
        if (persistantLevelDataManager.GetLevelData(Application.loadedLevel).isBriefing ||
            gameMode != GameModes.Story)
        {
            nativeJNI.GetInstance().pay(34,callback);
        }
        if (freeItemUsed)
        {
            ChangeQuantityBy(-1);
        }
        return freeItemUsed;
    }

    #region Serialisation
    /// <summary>
    /// Static id recorded by StartSpecialPurchaseEx and reset to 0 by the two-argument
    /// PurchaseSuccessful.
    /// </summary>
    public static int codeid = 0;
    /// <summary>
    /// Writes one record as tag/value pairs followed by the end tag; the equipped flag comes from
    /// the Equipment component, so it is false when there is none.
    /// </summary>
    public void Write(ref System.IO.BinaryWriter writer)
    {
        writer.Write(ID_QUANTITY);
        writer.Write(quantity);
        writer.Write(ID_QUANTITY_USED);
        writer.Write(quantityUsed);
        writer.Write(ID_EQUIPPED);
        writer.Write(IsEquipped());
        writer.Write(ID_STORE_ITEM_END);
    }

    /// <summary>
    /// Reads tag/value pairs until the end tag and returns there. With a null storeItem, the values
    /// are still consumed so that the stream stays aligned for the next record. mergeLoad keeps the
    /// larger of the local and saved counts.
    /// </summary>
    public static void Read(StoreItem storeItem, ref System.IO.BinaryReader reader, bool mergeLoad)
    {
        bool quantityRead = false;
        while (true)
        {
            string readString = reader.ReadString();
            switch (readString)
            {
                case ID_QUANTITY:
                    {
                        int readInt = reader.ReadInt32();
                        if (storeItem != null)
                        {
                            if (mergeLoad)
                            {
                                // For example, 3 held locally and 5 saved merge to 5.
                                readInt = Mathf.Max(storeItem.quantity, readInt);
                            }
                            storeItem.quantity = readInt;
                            quantityRead = true;
                        }
                    }
                    break;
                case ID_QUANTITY_USED:
                    {
                        int readInt = reader.ReadInt32();
                        if (storeItem != null)
                        {
                            if (mergeLoad)
                            {
                                readInt = Mathf.Max(storeItem.quantityUsed, readInt);
                            }
                            storeItem.quantityUsed = readInt;
                            quantityRead = true;
                        }
                    }
                    break;
                case ID_EQUIPPED:
                    {
                        bool readBool = reader.ReadBoolean();
                        // The equipped state is applied only on a normal load; a merge leaves the
                        // current equipment untouched.
                        if (storeItem != null && !mergeLoad)
                        {
                            if (mergeLoad)
                            {
                                readBool = storeItem.IsEquipped() && storeItem.GetOwned();
                            }
                            storeItem.SetEquipped(readBool);
                        }
                    }
                    break;
                case ID_STORE_ITEM_END:
                    {
                        // Once any count has been read, quantity is raised to at least
                        // quantityUsed again and listeners receive the resulting available count.
                        if (storeItem != null && quantityRead)
                        {
                            if (storeItem.quantity < storeItem.quantityUsed)
                            {
                                storeItem.quantity = storeItem.quantityUsed;
                            }
                            if (storeItem.onQuantityChanged != null)
                            {
                                storeItem.onQuantityChanged(storeItem.GetQuantity());
                            }
                        }
                    }
                    return;
            }
        }
    }

    public void OnEquip(Equipment equipment)
    {

    }
    #endregion

    public string GetAnalyticsEventDetailString()
    {
        return analyticsEventDetailString;
    }

    /// <summary>
    /// Tags the event as Paid for RealWorld items and Achieve otherwise, along with the category
    /// name and the current game phase.
    /// </summary>
    public void TriggerAnalyticsEvent(string eventName, string eventDetail)
    {
        string paidString = "Achieve";
        if (currencyType == CurrencyType.RealWorld)
        {
            paidString = "Paid";
        }
        AnalyticsManager.OnStoreItemEvent(eventName, GetAnalyticsEventDetailString(), eventDetail,
            AnalyticsHelper.GetCustomStoreItemParameters(paidString, category.ToString(), AnalyticsGamePhase.GetGamePhaseAnalyticsString()));
    }

    /// <summary>
    /// Forwards only the event name and detail; the other fields are passed as null.
    /// </summary>
    public void ItemSelectedTriggerAnalyticsEvent(string eventName, string eventDetail)
    {
        AnalyticsManager.OnEventSection(eventName, null, eventDetail, null);
    }
}
