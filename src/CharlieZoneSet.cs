/*
 * Groups child CharlieZones so the arena activator can start, stop, poll and kill them as one
 * unit. A set counts as complete once every child zone is disabled, which a zone does to itself
 * after its last CharlieSet, or which happens here on kill.
 */
using UnityEngine;

public class CharlieZoneSet : MonoBehaviour
{
	private CharlieZone[] charlieZoneTrigger;
	
	public void Awake()
	{
		charlieZoneTrigger = GetComponentsInChildren<CharlieZone>();
	}
	
	public void Spawn(Collider otherCollider)
	{
		for (int i = 0; i < charlieZoneTrigger.Length; i++)
		{
			// The entering object and its parents get one OnCharlieTriggerEnter per child zone, so
			// with three zones they receive three calls.
			otherCollider.gameObject.SendMessageUpwards("OnCharlieTriggerEnter", SendMessageOptions.DontRequireReceiver);
			charlieZoneTrigger[i].OnCharlieTriggerEnter();
		}
	}
	
	public void Deactivate(Collider otherCollider)
	{
		for (int i = 0; i < charlieZoneTrigger.Length; i++)
		{
			otherCollider.gameObject.SendMessageUpwards("OnCharlieTriggerExit", SendMessageOptions.DontRequireReceiver);
			charlieZoneTrigger[i].OnCharlieTriggerExit();
		}
	}
	
	public bool IsComplete()
	{
		for (int i = 0; i < charlieZoneTrigger.Length; i++)
		{
			if (charlieZoneTrigger[i].enabled)
			{
				return false;
			}
		}

		return true;
	}
	
	public void KillAllCharliesAndDeactivate()
	{
		for (int i = 0; i < charlieZoneTrigger.Length; i++)
		{
			// Disabling first makes IsComplete true and makes the zone's trigger handlers return
			// early from then on.
			charlieZoneTrigger[i].enabled = false;
			charlieZoneTrigger[i].KillCharliesAndDeactivate();
		}
	}
}
