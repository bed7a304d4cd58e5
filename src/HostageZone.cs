/*
 * Guards hostages until their captors are dead. Awake registers the zone with each child Health
 * tagged Charlie and counts them. OnKill counts down, and at zero it rescues every living
 * HostageFree child, deactivates the related triggers, makes the player run and disables itself.
 * While captors remain, entering the trigger shows the action message once.
 */
using UnityEngine;

public class HostageZone : MonoBehaviour {
	//armory fight, jungle
	public string actionMessage = "Rescue";
	
	private int hostageTakerCount=0;
	private PlayerMovement heroMovement;
	private bool displayAcitonMessage=true;
	private InfoMessage infoMessage;
	
	public GameObject[] relatedTriggersToDisable;

	// Use this for initialization
	private void Awake () {
		Health[] healthNodes = GetComponentsInChildren<Health>();			
		foreach(Health healthNode in healthNodes) {
			if(healthNode.gameObject.tag == "Charlie") {							
				// Each registered captor adds one to the count that OnKill later counts down.
				healthNode.AddKillListener(gameObject);
				hostageTakerCount++;
			}
		}	
		
		heroMovement = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerMovement>();
		infoMessage = InfoMessage.GetInstance();
	}
	
	private void OnKill(bool gameOver) {
		hostageTakerCount--;
		
		if(hostageTakerCount == 0) {
			HostageFree[] hostageFreeNodes = GetComponentsInChildren<HostageFree>();
			foreach(HostageFree hostageFreeNode in hostageFreeNodes) {
				Health health = hostageFreeNode.gameObject.GetComponent<Health>();
				// Dead hostages are skipped, so only survivors play the rescue.
				if(health.Alive()) {
					hostageFreeNode.Rescued();
				}
			}
			
			for(int i = 0; i < relatedTriggersToDisable.Length; i++) {
				relatedTriggersToDisable[i].SetActive(false);
			}
			
			heroMovement.Run();
			enabled = false;
		} else if(hostageTakerCount < 0) {
			Debug.LogError("HostageZone.OnKill() Negative hostage takers?");
		}
	}
	
	private void OnCharlieTriggerEnter(){
		
		// The message appears once per zone, only while captors remain and only if actionMessage
		// is not empty.
		if(hostageTakerCount > 0 && displayAcitonMessage && actionMessage != string.Empty) {
			
			infoMessage.Display(actionMessage,true,true);
			displayAcitonMessage = false;
		}
	}
}
