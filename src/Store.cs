using UnityEngine;
using System.IO;
using CloudSaveFile;
using System.Collections.Generic;

// Will manage the overall store.
// This includes all different types of data being saved / loaded
public class Store : MonoBehaviour 
{
    private const string ID_STORE_ITEM_ID = "ID_STORE_ITEM_ID";
    private const string ID_WALLET = "ID_WALLET";
    private const string ID_STORE_END = "ID_STORE_END";
	private const string ID_REAL_WORLD_PURCHASE_MADE = "ID_REAL_WORLD_PURCHASE_MADE";
    
    //inventory of all store items. populated from children of this game object
    private StoreItem[] storeItems = null;
    
    //stores maps of storeitem objects from storeItemName to object
    private Dictionary<string, StoreItem> storeItemMap = null;

    //in app store
    private InAppVendor inAppVendor = null;

    public string purchaseFailedMessageMenuName = "InAppPurchaseFailedMessage";
	
	public string iTunesConnectionMessageMenuName = "iTunesConnectionMessage";
    
	public bool deleteStoreDataOnLaunch = false;
	
	public bool unlockAll =  false;
	
	public static System.Action onStoreDataLoaded;
	public static System.Action onVendorStoreItemDataReceived;

    public static System.Action onUpgradeWeapon;

    public static int TaoZhuangNumber = 0;

    private UIMenuManager uiMenuManager;
    private int uiDisabledLayerIndex = 0;
    private int uiLayerIndex = 0;
    private SlideOnOff iAPDarken;
    private Collider blockInput;

    private string saveFileName = "store.save";

	// true if any realworld purchase was made
	private static bool realWorldPurchaseMade = false;

    private bool debugSave = false;

    private ulong loadedCRC = 0;

    public static void CompletedPurchase()
    {
        realWorldPurchaseMade = true;
    }


    private static Store storeManagerInstance = null;

    public static bool InstanceExists()
    {
        return storeManagerInstance != null;
    }
	
	public static bool GetItemOwned(string itemId)
	{
		if (storeManagerInstance == null)
		{
			return false;
		}
		
		if (storeManagerInstance.unlockAll) 
		{
			return true;
		}
		
		return GetItemQuantity(itemId) > 0;
	}
	
	public static int GetItemQuantity(string itemId)
	{
		if (storeManagerInstance == null) 
		{
			return 0;
		}
		
		if (!storeManagerInstance.storeItemMap.ContainsKey(itemId)) 
		{
			return 0;
		}
		
		return storeManagerInstance.storeItemMap[itemId].GetQuantity();
	}
	
	public static StoreItem GetStoreItem(string itemId)
	{
		if (storeManagerInstance == null)
		{
			return null;
		}
		
		if (!storeManagerInstance.storeItemMap.ContainsKey(itemId)) 
		{
			return null;
		}
		
		return storeManagerInstance.storeItemMap[itemId];
	}

    void Awake()
    {

        //singleton check
        if (storeManagerInstance == null || storeManagerInstance == this)
        {
            storeManagerInstance = this;

            //get the different store types from children
            storeItems = GetComponentsInChildren<StoreItem>();

            // sort store items so they are consistent cross platform
            List<StoreItem> sortable = new List<StoreItem>();
            sortable.AddRange(storeItems);
            sortable.Sort((StoreItem item1, StoreItem item2) => { return item1.name.CompareTo(item2.name); });
            storeItems = sortable.ToArray();

            //instantiate a new, empty, string to store item  object map
            storeItemMap = new Dictionary<string, StoreItem>();

            //initialise vendor
            InitialiseVendor();

            //populate map
            for (int i = 0; i < storeItems.Length; ++i)
            {
                //verify guid
                if (storeItemMap.ContainsKey(storeItems[i].storeItemID))
                {
                    Debug.LogError("Store: Two items have the same storeItemID " + storeItems[i].storeItemID);
                }
                else
                {
                    //add to map and initialise
                    storeItemMap.Add(storeItems[i].storeItemID, storeItems[i]);
                    storeItems[i].Initialise(inAppVendor);
                }
            }

        }
        else
        {
            //destroy duplicate game object manager
            enabled = false;
            GameObject.Destroy(this);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (storeManagerInstance == this)
        {
            uiMenuManager = UIMenuManager.GetInstance();
            uiLayerIndex = LayerMask.NameToLayer("UILayer");
            uiDisabledLayerIndex = LayerMask.NameToLayer("DisabledUILayer");


            GameObject IAPDarkenObject = CachedUniqueTagObjectMap.GetObject("IAPDarken");
            if (IAPDarkenObject != null)
            {
                iAPDarken = IAPDarkenObject.GetComponent<SlideOnOff>();
                blockInput = iAPDarken.GetComponentInChildren<Collider>();
            }

            // If we're just testing in-app purchasing, kill the save data, except for main menu
            if (deleteStoreDataOnLaunch && Application.isEditor)
            {
                SaveGameManager.Trigger(DeleteSaveData, false);
            }

            SaveGameManager.RegistrationHelper(ref SaveGameManager.onAwakeEvent, Load);

            SaveGameManager.RegistrationHelper(ref SaveGameManager.onCloudSyncDocumentEvent, saveFileName, LoadMerge);

            SaveGameManager.RegistrationHelper(ref SaveGameManager.onStoreItemPurchasedEvent, Save);

            SaveGameManager.RegistrationHelper(ref SaveGameManager.onAchievementCompletedEvent, Save);

            SaveGameManager.RegistrationHelper(ref SaveGameManager.onSaveStoreEvent, Save);

            SaveGameManager.RegistrationHelper(ref SaveGameManager.onLevelEndedEvent, Save);

            RequestOnlineProductInformation();
            
        }
    }

    // Called from reward unlock, when attempting to purchase a locked item, to ensure we're getting updated pricing
    public static void RequestOnlineProductInformationIfNeeded()
    {
        if (storeManagerInstance == null)
        {
            return;
        }

        for (int i = 0; i < storeManagerInstance.storeItems.Length; ++i)
        {
            if (storeManagerInstance.storeItems[i].currencyType == StoreItem.CurrencyType.RealWorld && !storeManagerInstance.storeItems[i].SaleItemValid)
            {
                storeManagerInstance.RequestOnlineProductInformation();
                break;
            }
        }
    }

    public void RequestOnlineProductInformation()
    {
        // here we can request the online product prices or ignore and use the last known values
        List<string> inAppItems = new List<string>(6);

        for (int i = 0; i < storeItems.Length; ++i)
        {
            if (storeItems[i].currencyType == StoreItem.CurrencyType.RealWorld)
            {
                inAppItems.Add(storeItems[i].storeItemID);
            }
        }

        if (inAppItems.Count > 0)
        {
            inAppVendor.RequestProductData(inAppItems);
        }
    }

    private void InitialiseVendor()
    {
		if (Platforms.platform == Platform.Amazon)
		{
            inAppVendor = new InAppVendorJalneTix(this);
		}
        if (inAppVendor == null)
        {
            inAppVendor = new InAppVendorStub(this);
        }

		inAppVendor.OnEnable();
    }

    void OnDestroy()
    {
        if (inAppVendor != null)
        {
            inAppVendor.OnDisable();
        }
        SaveGameManager.onAwakeEvent -= Load;

        SaveGameManager.onCloudSyncDocumentEvent[saveFileName] -= LoadMerge;

		SaveGameManager.onStoreItemPurchasedEvent -= Save;

        SaveGameManager.onAchievementCompletedEvent -= Save;

        SaveGameManager.onSaveStoreEvent -= Save;
    }

    // used to get a handle on the store from other scripts (singleton accessor)
    public static Store getInstance()
    {
        return storeManagerInstance;
    }

    //helper function for public interfacing with store
    public static StoreItem[] GetStoreItems()
    {
        if (storeManagerInstance == null)
        {
            return null;
        }

        return storeManagerInstance.storeItems;
    }


    // helper function to start the real binary purchase from a non instanced class
    public static void Purchase(string itemID)
    {
        if (storeManagerInstance == null)
        {
            return;
        }

        storeManagerInstance.PurchaseInternal(itemID);
    }

    //will validate and begin the purchase
    private void PurchaseInternal(string purchaseID)
    {
        //verify that the object exists
        if (!storeItemMap.ContainsKey(purchaseID))
        {
            Debug.LogError("Store: purchaseItemID does not exist in the store. " + purchaseID);
        }
        else
        {
            //perform the actual purchase
			storeItemMap[purchaseID].StartPurchase(null);
        }
    }






    public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        if (debugSave)
        {
            Debug.LogError("Store.DeleteSaveData(): deleting key STORE and crc key STORE_CRC");
        }

        PlayerPrefs.DeleteKey("STORE");
        PlayerPrefs.DeleteKey("STORE_CRC");
    }



    public void Save(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        // create a memory stream to write store data to
        MemoryStream memStream = new MemoryStream();

        // create a binary write so we can write basic types more easily to the memeory stream
        BinaryWriter writer = new BinaryWriter(memStream);

        // wallet
        writer.Write(ID_WALLET);

        Wallet.Write(ref writer);

        // Write store items
        for (int i = 0; i < storeItems.Length; i++)
        {
            writer.Write(ID_STORE_ITEM_ID);

            writer.Write(storeItems[i].storeItemID);

            storeItems[i].Write(ref writer);
        }

		writer.Write(ID_REAL_WORLD_PURCHASE_MADE);
		writer.Write(realWorldPurchaseMade);

        writer.Write(ID_STORE_END);

        // fill a byte buffer with the written data
        byte[] cleanData = memStream.ToArray();

        byte[] final = CRCCheckManager.CRCData(cleanData, ref loadedCRC);

        if (debugSave)
        {
            Debug.Log("Store.Save(): saving store data to " + saveFileName);
        }

        // save buffer to saveFile
        try
        {
            CloudFile.writeAllBytes(saveFileName, final);
        }
        catch (System.Exception e)
        {
            Debug.LogError(GetType().ToString() + ".Save(): Error saving store. " + e.Message);
        }

    }

    public void Load(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        LoadMerge(playerID, deviceID, playerIDAuthenticed, false);
    }

    public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        LoadMerge(playerID, deviceID, playerIDAuthenticed, true);
    }


    /// <summary>
    /// Loads all relevant store data from the save file. The file location is specified in the 
    /// saveFileName variable
    /// </summary>
    public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed, bool mergeLoad)
    {        
        if (debugSave)
        {
            Debug.Log("StoreItem.Load(): Attempting Store load.");
        }

        bool fileReady = SaveGameManager.FileReadyToRead(saveFileName,debugSave);

        if (fileReady && CloudFile.exists(saveFileName))
        {
            // read the file into a memory stream, and work with it as needed
            try
            {

                if (debugSave)
                {
                    Debug.Log("StoreItem.Load(): Loading data...");
                }

                byte[] bytes = CloudFile.readAllBytes(saveFileName);
				
				if (bytes == null)
				{
					if(debugSave)
					{
						Debug.Log(GetType().ToString() + "StoreItem.Load(): No storeItem data to load. " + saveFileName);
					}
					return;
				}

                // create a memory stream to read the store data from
                MemoryStream memStream = new MemoryStream(bytes);

                // create a binary reader so we can read basic types more easily from the memory stream
                BinaryReader reader = new BinaryReader(memStream);


                // Check crc to for bad save data
                ulong tempCRC = 0;
                bool hasValidCRC = CRCCheckManager.CheckCRCValid(ref reader, bytes , ref tempCRC);

                bool isNewData = (hasValidCRC && loadedCRC != tempCRC);

                if (isNewData)
                {
                    loadedCRC = tempCRC;

                    bool read_more_save_data = true;
                    string key;

                    while (read_more_save_data)
                    {
                        key = reader.ReadString();

                        switch (key)
                        {
                            case ID_STORE_ITEM_ID:
                                // read store itemID string
                                string storeItemID = reader.ReadString();

                                // read store item int data
                                if (storeItemMap.ContainsKey(storeItemID))
                                {
                                    StoreItem.Read(storeItemMap[storeItemID], ref reader, mergeLoad);
                                }
                                else
                                {
                                    // read out the store item data, but it's not needed in this case,
                                    // so we'll pass null as the obtrained item
                                    StoreItem.Read(null, ref reader, mergeLoad);
                                }
                                break;
                            case ID_WALLET:
                                Wallet.Read(ref reader, mergeLoad);
                                break;
							case ID_REAL_WORLD_PURCHASE_MADE:
							{
								bool readFlag = reader.ReadBoolean();
							
								realWorldPurchaseMade = readFlag;
							}
							break;
                            case "":
                            case ID_STORE_END:
                                read_more_save_data = false;
                                break;

                        }
                    }

                    if (debugSave)
                    {
                        Debug.Log("StoreItem.Load(): Data Read Successfully!");
                    }
                }
				else
				{
                    if(loadedCRC == tempCRC)
                    {                            
                        if(debugSave)
                        {
                            Debug.Log("StoreItem.Load(): Hack crc check match. Data already loaded.");
                        }
                    }else
                    {
                        if(debugSave)
                        {
                            Debug.Log("StoreItem.Load(): CRC invalid for store data.");
                        }
                    }
                }

            }
            catch (IOException e)
            {
                Debug.Log("StoreItem.Load(): Something went wrong reading store data! " + e.Message);
            }

            // since we wrote the store data to a memory stream, there is no need to close a stream

            if (onStoreDataLoaded != null)
            {
                onStoreDataLoaded();
            }
        }
        else
        {
            if (debugSave)
            {
                Debug.Log("StoreItem.Load(): No store data to load.");
            }
        }
    }

    void OnApplicationQuit()
    {
        if (inAppVendor != null)
        {
            inAppVendor.StopInAppPurchaseService();
        }
    }

    // Vendor Callbacks

    public void VendorStoreItemDataReceived()
    {
        if (onVendorStoreItemDataReceived != null)
        {
            onVendorStoreItemDataReceived();
        }
    }

    public void VendorPurchaseComplete(string storeItemID, int quantity)
    {
		if (storeItemMap.ContainsKey(storeItemID))
        {
            // codeid is used to differentiate between previous store version
           if(StoreItem.codeid != 0)
           {
             storeItemMap[storeItemID].PurchaseSuccessful(quantity ,StoreItem.nExtraBonusCoins);
           }
           else
           {
             storeItemMap[storeItemID].PurchaseSuccessful(quantity);
	       }
         }

        if (onVendorStoreItemDataReceived != null)
        {
            onVendorStoreItemDataReceived();
        }
    }

    public void VendorPurchaseRefunded(string storeItemID, int quantity)
    {
        if (storeItemMap.ContainsKey(storeItemID))
        {
            //rollback a purchase
            storeItemMap[storeItemID].PurchaseRefunded(quantity);
        }

        if (onVendorStoreItemDataReceived != null)
        {
            onVendorStoreItemDataReceived();
        }
    }

    public void VendorPurchaseCanceled()
    {

    }

    public void VendorPurchaseFailed(string error)
    {
        if(error == "Cannot connect to iTunes Store")
        {
            uiMenuManager.TransitionToMenu(iTunesConnectionMessageMenuName, 
                UIMenuManager.TransitionType.Forward, 
                UIMenuManager.StackOptions.Push, 
                UIMenuManager.TransitionOptions.TransitionBoth);         
        }
        else
        {
		    uiMenuManager.TransitionToMenu(purchaseFailedMessageMenuName, 
                UIMenuManager.TransitionType.Forward, 
                UIMenuManager.StackOptions.Push, 
                UIMenuManager.TransitionOptions.TransitionBoth);
        }

    }

	public void VendorPurchaseStarted()
	{
        // Block input and show transition that we are waiting for iap
        blockInput.gameObject.layer = uiLayerIndex;
        iAPDarken.SlideOn();
	}

    public void VendorPurchaseOver()
    {
        blockInput.gameObject.layer = uiDisabledLayerIndex;
        iAPDarken.SlideOff();
    }
	
	public static void RestoreCompletedTransactions()
	{
		if (storeManagerInstance == null)
		{
			return;
		}
		
		if (storeManagerInstance.inAppVendor == null)
		{
			return;
		}
		
		storeManagerInstance.inAppVendor.RestoreTransactions();
	}
	
	public void VendorTransactionsRestored()
	{
        audio.volume = 1.0f;
	}
	
	public void VendorTransactionsRestoreFailed(string error)
	{
        audio.volume = 1.0f;
		Debug.LogError("Store.VendorTransactionsRestoreFailed() error: " + error);
	}

}
