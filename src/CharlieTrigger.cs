/*
 * Passes trigger enters and exits on as OnCharlieTriggerEnter and OnCharlieTriggerExit, sent up
 * both the other collider's hierarchy and this object's own, with receivers optional.
 */
using UnityEngine;

public class CharlieTrigger : MonoBehaviour {
	
	public void OnTriggerEnter(Collider otherCollider){
		otherCollider.gameObject.SendMessageUpwards("OnCharlieTriggerEnter", SendMessageOptions.DontRequireReceiver);
		this.gameObject.SendMessageUpwards("OnCharlieTriggerEnter", SendMessageOptions.DontRequireReceiver);
	}

	public void OnTriggerExit(Collider otherCollider){
		otherCollider.gameObject.SendMessageUpwards("OnCharlieTriggerExit", SendMessageOptions.DontRequireReceiver);
		this.gameObject.SendMessageUpwards("OnCharlieTriggerExit", SendMessageOptions.DontRequireReceiver);
	}
	
}
