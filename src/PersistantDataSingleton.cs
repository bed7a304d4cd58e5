using UnityEngine;

// This class aids persisting data between scene loads
// Persisted data is within child gameobjects it is better to hold persisted data seperate
// from the data kept only within the scope of a level since only the former needs to be
// to deleted when the game exits, else a memory leak will reult.

// The implementation is not fully operational and well thought out at the moment.

public class PersistantDataSingleton : MonoBehaviour
{
	private static PersistantDataSingleton persistantDataInstance;

    // This is a bit of a hack. Only time will tell if it is appropriate!	
	public static PersistantDataSingleton GetInstance()
	{
		if(persistantDataInstance == null)
		{
			// This isn't used at the moment
			GameObject persistentDataObject = CachedUniqueTagObjectMap.GetObject("SceneTransferData");
			
			if(persistentDataObject != null)
			{
				persistantDataInstance = persistentDataObject.GetComponent<PersistantDataSingleton>();
			}
		}
		
		return persistantDataInstance;
	}
	
	// Hack! Cant figure out a way to detect when the game is closing when in PlayMode from the editor!
	void Awake () 
	{
        persistantDataInstance = this;
		// Item has to be re-parented adding extra complexity, and coupling
		this.gameObject.tag = "SceneTransferData";


		
		DontDestroyOnLoad(this.gameObject);
		
		// Previously was regsitered within the prehud script, This has been lifted outside of that class since it's hacks will be easier to spot when cleaning
		InitialisationController.RegisterPostLoadMessageObject(this.PersistData);
	}

	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(this.PersistData);
	}

	void OnLevelWasLoaded(int level)
	{
		persistantDataInstance.PersistData();
	}
	
	void OnEnable()
	{
	}

    public void RetainData()
    {
        SendMessage("OnRetainData", SendMessageOptions.DontRequireReceiver);
    }
	
	void PersistData()
	{
		// Previously was regsitered within the prehud script
		SendMessage("OnPersistData", SendMessageOptions.DontRequireReceiver);
	}
    public void DoNotRetainData()
    {
        SendMessage("OnDoNotRetainData", SendMessageOptions.DontRequireReceiver);
    }

    public void RetainPowerupsOnlyData()
    {
        SendMessage("OnRetainPowerupsOnlyData", SendMessageOptions.DontRequireReceiver);
    }

}
