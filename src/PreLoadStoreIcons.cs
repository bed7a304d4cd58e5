/*
 * Loads every store item's icon once, at post-load, in the first scene at or beyond the first
 * level scene index.
 */
using UnityEngine;

public class PreLoadStoreIcons : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad(){
		// Earlier scenes return here while staying registered, so a later post-load call can still
		// preload.
		if(Application.loadedLevel < PersistantLevelDataManager.GetInstance().firstLevelSceneIndex)
			return;
		
		PreLoad();
		
		this.enabled = false;
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	private void PreLoad(){
		StoreItem[] storeItems = Store.GetStoreItems();
		for(int i = 0; i < storeItems.Length; i++)
		{
			storeItems[i].LoadIcon();
		}
		
	}
}
