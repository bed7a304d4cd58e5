/*
 * Manages a zone's child CharlieSet groups and shows them to the player one at a time. Awake
 * gathers the sets, sorts them by name, disables them all and registers the zone with each related
 * Cover. Trigger enter can show an action message before it enables the current set, and trigger
 * exit cancels a pending enable and disables that set. When a set finishes it is removed and the
 * next is enabled; with none left, the zone unregisters from its covers and disables itself, which
 * makes later trigger calls return early and tells CharlieZoneSet it is complete.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CharlieZone : MonoBehaviour
{
	public string actionMessage = "action";
	public bool waitForPopupBeforeSpawn = true;
	public Cover[] relateCoverObjects;
	public float additionalMessageTime;
	private List<CharlieSet> charlieSets = new List<CharlieSet>();
	
	private int currentSet;
	private PlayerMovement heroMovement;

	private bool displayAcitonMessage = true;
	private InfoMessage infoMessage;

	void Awake()
	{
		// Each cover gets AddZone here and RemoveZone only once the last set has finished.
		for (int i = 0; i < relateCoverObjects.Length; i++)
		{
			relateCoverObjects[i].AddZone();
		}
		
		CharlieSet[] sets = GetComponentsInChildren<CharlieSet>();
		heroMovement = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerMovement>();
		if (sets != null && sets.Length > 0)
		{
			charlieSets.AddRange(sets);
			// Sorting by name fixes the play order; sets with equal names are ordered by a random
			// comparison result instead.
			charlieSets.Sort(delegate(CharlieSet set1, CharlieSet set2)
			{
				int compareValue = set1.name.CompareTo(set2.name);
				if (compareValue == 0 && set1 != set2)
				{
					return UnityEngine.Random.Range(-1, 1);
				}
				return compareValue;                
			});
			
			for (int i = 0; i < charlieSets.Count; i++)
			{
				CharlieSet set = charlieSets[i];
				if (set != null)
				{
					// Every set starts disabled, so nothing spawns until EnableCurrentSet runs.
					set.DisableCharlies(false);
				}
			}
		}
		
		infoMessage = InfoMessage.GetInstance();
	}

    public void OnCharlieSetFinished()
    {
        if (charlieSets.Count > 0)
        {
            // currentSet still indexes the set that was last enabled, so that set is the one
            // removed. With sets [A, B, C] and currentSet 1, B goes and [A, C] remains.
            charlieSets.RemoveAt(currentSet);
        }

        if (charlieSets.Count > 0)
        {
            EnableCurrentSet();
        }
        else
        {
            if (relateCoverObjects != null)
            {
                for (int i = 0; i < relateCoverObjects.Length; i++)
                {
                    relateCoverObjects[i].RemoveZone();
                }
            }

			enabled = false;
        }
    }

	public void OnCharlieTriggerEnter()
	{
		// A disabled zone has either finished all its sets or been killed.
		if (!enabled)
		{
			return;
		}
		
		if (charlieSets.Count > 0)
		{
			float delayTime = 0f;
			// displayAcitonMessage is never cleared in this class, so the message is shown on
			// every entry.
			if (displayAcitonMessage && actionMessage != string.Empty)
			{
				delayTime = infoMessage.Display(actionMessage, true, additionalMessageTime, true);
			}
			
			if (waitForPopupBeforeSpawn)
			{
				// Waiting for the popup's duration before spawning; OnCharlieTriggerExit cancels
				// this pending call.
				Invoke("EnableCurrentSet", delayTime);
			}
			else
			{
				EnableCurrentSet();
			}
		}
	}
	
	public void EnableCurrentSet()
	{
		// Only Arcade and Arena levels pick a random set, and only while the player is running;
		// every other case uses the first set in name order.
		if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Arcade ||
				GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Arena)
		{
			if (heroMovement.State == PlayerMovement.MovementState.Run)
			{
				// The integer overload excludes the upper bound, so with 3 sets this gives 0, 1 or
				// 2.
				currentSet = UnityEngine.Random.Range(0, charlieSets.Count); // Random choice
				UnityEngine.Mathf.Clamp(currentSet, 0, charlieSets.Count - 1);
			}
			else
			{
				currentSet = 0;
			}
		}
		else
		{
			currentSet = 0;
		}

		// Guards the index, because the list may have shrunk or emptied since currentSet was
		// chosen.
		if (charlieSets != null && currentSet >= 0 && currentSet < charlieSets.Count && charlieSets.Count > 0)
		{
			charlieSets[currentSet].EnableCharlies();
		}
	}
	
	public void OnCharlieTriggerExit()
	{
		if (!enabled)
		{
			return;
		}

		if (charlieSets.Count > 0)
		{
			CancelInvoke("EnableCurrentSet");
			charlieSets[currentSet].DisableCharlies(true);
		}
	}

	public void KillCharliesAndDeactivate()
	{
		if (charlieSets.Count > 0)
		{
			CharlieSet currentCharlieSet = charlieSets[currentSet];
			// Once the list is empty, a later OnCharlieSetFinished skips RemoveAt and goes
			// straight to unregistering the covers and disabling the zone.
			charlieSets.Clear();
			currentCharlieSet.KillCharlies();
		}
	}
}
