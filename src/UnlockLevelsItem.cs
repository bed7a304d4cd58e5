/*
 * When its store item is refreshed, grants quantity 1 if the configured chapter is fully unlocked;
 * otherwise the quantity is left as is.
 */
using UnityEngine;

public class UnlockLevelsItem : MonoBehaviour
{
	private StoreItem storeItem;
	private PersistantLevelDataManager levelData;
	

	public int chapterIndex;
	
	
	void OnUpdateStoreItem () 
	{
		storeItem = GetComponent<StoreItem>();
		
		// Grab reference to the level data
		levelData = PersistantLevelDataManager.GetInstance();
		
		// if chatper is complete
		// give storeitem to player
		if(levelData.ChapterCompletelyUnlocked(chapterIndex))
		{
			storeItem.SetQuantity(1);
		}
	}
}
