/*
 * Clears the show-once popup data held on the persistent singleton; the lookup happens in Start,
 * so ResetSaveData must come after it.
 */
using UnityEngine;

public class ResetTutorials : MonoBehaviour {

	PersistentShowOncePopupData persistentShowOncePopupData;
	// Use this for initialization
	void Start () {
		persistentShowOncePopupData = PersistantDataSingleton.GetInstance().GetComponent<PersistentShowOncePopupData>();
	}
	
	public void ResetSaveData () 
	{
		persistentShowOncePopupData.ResetData();
	}
}
