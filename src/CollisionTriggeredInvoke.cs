/*
 * Forwards enter, stay and exit events, from both collisions and triggers, to the matching
 * InvokerComponent's Fire. Nothing fires while deactivated or when that slot is empty.
 */
using UnityEngine;
public class CollisionTriggeredInvoke : MonoBehaviour 
{
	public InvokerComponent onEnter;
	public InvokerComponent onStay;
	public InvokerComponent onExit;
	public bool activated = true;
	
	/// <summary>
	/// Activate(false) mutes all six callbacks until Activate(true); the component itself stays
	/// enabled.
	/// </summary>
	public void Activate(bool activate) 
	{
        activated = activate;
    }
	
	void OnCollisionEnter(Collision collision)
	{
		if(!activated)
			return;
		if (onEnter != null)
		{
			onEnter.Fire();
		}
	}
	
	void OnTriggerEnter(Collider collider) 
	{
		if(!activated)
			return;
		if (onEnter != null)
		{
			onEnter.Fire();
		}
	}
	
	void OnCollisionStay(Collision collision)
	{
		if(!activated)
			return;
		if (onStay != null)
		{
			onStay.Fire();
		}
	}
	
	void OnTriggerStay(Collider collider) 
	{
		if(!activated)
			return;
		if (onStay != null)
		{
			onStay.Fire();
		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		if(!activated)
			return;
		if (onExit != null)
		{
			onExit.Fire();
		}
	}
	
	void OnTriggerExit(Collider collider) 
	{
		if(!activated)
			return;
		if (onExit != null)
		{
			onExit.Fire();
		}
	}
}
