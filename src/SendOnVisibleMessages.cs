/*
 * Forwards this object's visibility callbacks to target, so another object can react to them. No
 * receiver is required.
 */
using UnityEngine;

public class SendOnVisibleMessages : MonoBehaviour
{
	public GameObject target;
	
	void OnBecameVisible()
	{
		target.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
	}

	void OnBecameInvisible()
	{
		target.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
	}
}
