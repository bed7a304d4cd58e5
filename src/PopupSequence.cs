/*
 * Shows a chain of popups, one after another, through a ShowOncePopupSpawner. StartSequence
 * schedules the first spawn after sequenceStartDelay. Update waits until the current popup has
 * been visible and is then hidden, destroyed or moved to the Disabled layer before spawning the
 * next. After the last one, onSequenceFinished fires and the component disables itself.
 */
using UnityEngine;

public class PopupSequence : MonoBehaviour {
	public GameObject[] popupSequence;
	public string[] spawnNodes;
	
	private int nextIndex;
	public  ShowOncePopupSpawner popupSpawner;
	
	private GameObject currentPopup;
	private bool curremtPopupBeenActive;
	
	private int disabledLayer;
	
	public float sequenceStartDelay;
	
	public bool sequenceStarted = false;
	
	public InvokerComponent onSequenceFinished;
	public InvokerComponent onSequenceStart;
	
	void Awake()
	{
		disabledLayer = LayerMask.NameToLayer("Disabled");
	}
	
	public void StartSequence()
	{
		nextIndex = 0;
		
		Invoke("SpawnNext", sequenceStartDelay );
		Invoke("SequenceStarted", sequenceStartDelay );
	}
	
	private void SequenceStarted(){
		if(onSequenceStart != null)
		{
			onSequenceStart.Fire();
		}
	}
	
	public void SpawnNext()
	{
		sequenceStarted = true;
		if(nextIndex < popupSequence.Length)
		{
			// spawnNodes is read with the same index as popupSequence, so it needs at least as
			// many entries.
			popupSpawner.SetSpawnTransform(spawnNodes[nextIndex]);
			
			
			
			popupSpawner.SetPopupPrefab(popupSequence[nextIndex]);
			
			
			currentPopup = popupSpawner.Spawn();
			curremtPopupBeenActive = false;
		}
		else
		{
			if(onSequenceFinished != null)
			{
				onSequenceFinished.Fire();
			}
			this.enabled = false;
		}
		
		nextIndex++;
	}
	
	void Update () {
		
		if(!sequenceStarted)
		{
			return;
		}
		// The popup must be seen active first, so one that is not yet shown on its spawn frame is
		// not skipped.
		if(currentPopup != null && currentPopup.activeInHierarchy && currentPopup.layer != disabledLayer)
		{
			curremtPopupBeenActive = true;
		}
		
		if(curremtPopupBeenActive)
		{
			if(currentPopup == null || !currentPopup.activeInHierarchy || currentPopup.layer == disabledLayer)
			{
				SpawnNext();	
			}
		}
	}
}
