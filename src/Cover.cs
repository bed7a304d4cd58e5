/*
 * Tracks the one object in a cover point, entered by trigger or collision events, and sends
 * OnCoverEnter, OnCoverExit and OnCoverDisabled up that object's hierarchy. Zones call AddZone and
 * RemoveZone; once the count reaches zero or below, Disable runs after coverDisabledDelay, moves
 * the cover to the Disabled layer and fires onCoverDisabled. With enableCoverTimer set, each entry
 * schedules Disable after coverTimer seconds.
 */
using UnityEngine;

public class Cover : MonoBehaviour
{
	public PlayerAnimationSet coverAnimations;

	public InvokerComponent onCoverDisabled;

	private GameObject objectInCover;

	private int activeZones;

	public float coverDisabledDelay = 0.0f;

	public bool enableCoverTimer = false;

	public float coverTimer = 0.0f;

	public bool HasObjectInCover()
	{
		return (objectInCover != null);
	}

	private void CoverEnter(GameObject subject)
	{
		// A second occupant replaces the first; only a warning is logged.
		if (objectInCover != null)
		{
			Debug.LogWarning("Object already in this cover point. This should not happen.");
		}
	
		objectInCover = subject;
		subject.SendMessageUpwards("OnCoverEnter", this, SendMessageOptions.DontRequireReceiver);

		if (enableCoverTimer)
			Invoke("Disable", coverTimer);
	}
	
	private void CoverExit(GameObject subject)
	{
		// The exit message is sent even when the leaving object is not the stored occupant.
		if (objectInCover == subject)
		{
			objectInCover = null;
		}
		else
		{
			Debug.LogWarning("Object leaving this cover point is not the object in cover. This should not happen.");
		}

		subject.SendMessageUpwards("OnCoverExit", this, SendMessageOptions.DontRequireReceiver);
	}

	private void OnTriggerEnter(Collider otherCollider)
	{
		CoverEnter(otherCollider.gameObject);
	}

	private void OnTriggerExit(Collider otherCollider)
	{
		CoverExit(otherCollider.gameObject);
	}

	private void OnCollisionEnter(Collision collision)
	{
		CoverEnter(collision.gameObject);
	}

	private void OnCollisionExit(Collision collision)
	{
		CoverExit(collision.gameObject);
	}
	
	public void RemoveZone()
	{
		--activeZones;
	
		if (activeZones <= 0)
		{
			Invoke("Disable", coverDisabledDelay);
		}
	}

	public void AddZone()
	{
		activeZones++;
	}

	public void Disable()
	{
		if (objectInCover != null)
		{
			objectInCover.SendMessageUpwards("OnCoverDisabled", this, SendMessageOptions.DontRequireReceiver);
		}
	
		// The layer is looked up by name, so a project without a Disabled layer makes NameToLayer
		// return -1.
		gameObject.layer = LayerMask.NameToLayer("Disabled");
	
		if (onCoverDisabled != null)
			onCoverDisabled.Fire();
	}
}
