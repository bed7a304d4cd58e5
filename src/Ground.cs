/*
 * Tells anything that touches this ground, by trigger or collision, through OnGroundEnter and
 * OnGroundExit sent up its hierarchy with this object as the argument. No receiver is required.
 */
using UnityEngine;

public class Ground : MonoBehaviour 
{
	void OnTriggerEnter(Collider otherCollider)
	{
		otherCollider.gameObject.SendMessageUpwards("OnGroundEnter", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	void OnTriggerExit(Collider otherCollider)
	{
		otherCollider.gameObject.SendMessageUpwards("OnGroundExit", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		collision.gameObject.SendMessageUpwards("OnGroundEnter", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	void OnCollisionExit(Collision collision)
	{
		collision.gameObject.SendMessageUpwards("OnGroundExit", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
