/*
 * Runs arena waves. On trigger enter it shows a one-time action message and, after the message's
 * delay, spawns a random CharlieZoneSet from its children. Each spawned set is removed from the
 * pool, so no set repeats. Update polls the active set and spawns the next one once IsComplete is
 * true. When the pool runs out, currentSet becomes null and polling stops. The collider from the
 * latest entry is kept and passed to each set on spawn and on exit. KillAllCharlieAndDeactivate
 * sets a flag that blocks new entries and Update-driven spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharlieZoneArenaActivator : MonoBehaviour
{
	public string actionMessage = "action";

	private List<CharlieZoneSet> spawnZoneSetsList = new List<CharlieZoneSet>();
	private List<SetPieceTrigger> randomTriggerList = new List<SetPieceTrigger>();
	private CharlieZoneSet[] charlieZoneSets;
	private SetPieceTrigger[] randomTriggers;
	private CharlieZoneSet currentSet;
	private Collider triggerCollider;
	private bool displayAcitonMessage = true;
	private InfoMessage infoMessage;
	public float additionalMessageTime;
	private bool killedAll;

	public void OnTriggerEnter(Collider otherCollider)
	{
		if (killedAll)
		{
			return;
		}
		
		triggerCollider = otherCollider;
		
		float delayTime = 0f;
		if (displayAcitonMessage && actionMessage != string.Empty)
		{
			delayTime = infoMessage.Display(actionMessage, true, additionalMessageTime, true);
			// Clearing the flag means later re-entries spawn with no message delay.
			displayAcitonMessage = false;
		}
		
		Invoke("SpawnNewSet", delayTime);
	}
	
	public void OnTriggerExit(Collider otherCollider)
	{
		Deactivate();
	}
	
	private void Deactivate()
	{
		if (currentSet == null)
		{
			return;
		}
		
		currentSet.Deactivate(triggerCollider);
	}
	
	private void SpawnNewSet()
	{
		// Random.value lies in [0, 1], so each spawn has about a 7% chance to fire one set-piece
		// trigger. Each trigger is removed once fired, so it can fire at most once.
		if (randomTriggerList.Count > 0 && UnityEngine.Random.value < 0.07f)
		{
			// The integer Range excludes the upper bound; the clamp keeps the index inside the
			// list.
			int randomTriggerIndex = Mathf.Clamp(UnityEngine.Random.Range(0, randomTriggerList.Count), 0, randomTriggerList.Count - 1);  
			randomTriggerList[randomTriggerIndex].Trigger();
			randomTriggerList.RemoveAt(randomTriggerIndex);
		}

		if (spawnZoneSetsList.Count == 0)
		{
			Debug.LogWarning("CharlieZoneArenaActivator.SpawnNewZone(): No more zones to spawn.");
			// Setting null stops Update from polling, so no further spawns happen.
			currentSet = null;
			return;
		}

		int indexToSpawn = Mathf.Clamp(UnityEngine.Random.Range(0, spawnZoneSetsList.Count), 0, spawnZoneSetsList.Count - 1);
		currentSet = spawnZoneSetsList[indexToSpawn];
		spawnZoneSetsList.RemoveAt(indexToSpawn);
		
		if (currentSet == null)
		{
			Debug.LogError("CharlieZoneArenaActivator.SpawnNewZone(): No more zones to spawn.");
			return;
		}
		
		currentSet.Spawn(triggerCollider);
	}
	
	void Update()
	{
		// Update only acts once the active set reports every zone disabled.
		if (killedAll ||
			currentSet == null ||
			!currentSet.IsComplete())
		{
			return;
		}

		SpawnNewSet();
	}
	
	private void Awake()
	{
		// Both pools are filled once here and only ever shrink afterwards.
		randomTriggerList.AddRange(GetComponentsInChildren<SetPieceTrigger>());
		spawnZoneSetsList.AddRange(GetComponentsInChildren<CharlieZoneSet>());
		infoMessage = InfoMessage.GetInstance();
	}
	
	public void KillAllCharlieAndDeactivate()
	{
		killedAll = true;
		if (currentSet != null)
		{
			currentSet.KillAllCharliesAndDeactivate();
		}
	}
}
