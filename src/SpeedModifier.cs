/*
 * Zone that notifies whatever enters or leaves it, by trigger or by collision, with
 * OnSpeedModifierEnter and OnSpeedModifierExit messages sent up that object's parent chain.
 */
using UnityEngine;

public class SpeedModifier : MonoBehaviour {
	
	public float speedModifier = 1f;

	void OnTriggerEnter( Collider otherCollider )
	{
		// Passes itself so receivers can read speedModifier; a missing receiver is not an error.
		otherCollider.gameObject.SendMessageUpwards("OnSpeedModifierEnter", this, SendMessageOptions.DontRequireReceiver );
	}

	void OnTriggerExit( Collider otherCollider )
	{
		otherCollider.gameObject.SendMessageUpwards("OnSpeedModifierExit", this, SendMessageOptions.DontRequireReceiver );
	}

	void OnCollisionEnter (Collision collision) 
	{
		collision.gameObject.SendMessageUpwards("OnSpeedModifierEnter", this, SendMessageOptions.DontRequireReceiver );
	}

	void OnCollisionExit (Collision collision) 
	{
		collision.gameObject.SendMessageUpwards("OnSpeedModifierExit", this, SendMessageOptions.DontRequireReceiver );
	}
}
