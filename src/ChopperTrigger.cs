using UnityEngine;
//Sends OnChopperTriggerEnter upwards from both the entering collider and this trigger
public class ChopperTrigger : MonoBehaviour {
	void OnTriggerEnter (Collider otherCollider) {
		otherCollider.gameObject.SendMessageUpwards("OnChopperTriggerEnter",SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessageUpwards("OnChopperTriggerEnter",SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive(false);//The trigger fires only once
	}
}
