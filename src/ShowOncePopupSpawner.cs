/*
 * Spawns a popup prefab through a SpawnObject when a chosen event occurs: start, pickup, or
 * damage. Damage events are filtered by damage type and, when PlayerMovement is present, by cover
 * or running state and last-health conditions. ShowMe checks that the component is enabled, a
 * cooldown shared by all sharedSpawn instances, and a persistent shown-once record keyed by prefab
 * name. It then schedules Spawn after delay, and Spawn marks the popup as shown.
 */
using UnityEngine;

public class ShowOncePopupSpawner : MonoBehaviour
{
	public GameObject popupPrefab;
	public SpawnObject spawnObject;
	
	
	public bool showOnce = true;
	
	public enum ShowEvent
	{
		OnShot = 0,
		OnShotInCover,
		OnShotRunning,
		PickedUp,
		LastHealthCover,
		LastHealthRunning,
		OnStart
	}
	public ShowEvent showWhen;
	public Health.DamageType damageType = Health.DamageType.All;
	public string parentTransformName;
	public float delay = 0.0f;
	
	/// <summary>
	/// Static, so one timestamp blocks every sharedSpawn spawner. With delay 1 and timeout 5, a
	/// show at time 10 blocks the others until 16.
	/// </summary>
	static float sharedSpawnLastTime = 0;
	public bool sharedSpawn = false;
	public float sharedSpawnTimeOut = 5f;
	
	PersistentShowOncePopupData showOncePopupData;
	PlayerMovement playerMovement;
	
	public void Awake()
	{
		playerMovement = GetComponent<PlayerMovement>();
		showOncePopupData = PersistantDataSingleton.GetInstance().GetComponent<PersistentShowOncePopupData>();
		
		SetPopupPrefab(popupPrefab);
	}
	
	public void Start()
	{
		if(!string.IsNullOrEmpty(parentTransformName))
		{
			SetSpawnTransform(parentTransformName);
		}
		// Falls back to this object's transform when neither the inspector nor parentTransformName
		// supplied one.
		if(spawnObject.spawnTransform==null)
		{
			spawnObject.spawnTransform = transform;
		}
		
		if(showWhen==ShowEvent.OnStart)
		{
			ShowMe();
		}
	}
	
	public void SetPopupPrefab(GameObject prefab)
	{
		this.popupPrefab = prefab;
		this.spawnObject.spawnObject = prefab;
	}
	
	public void SetSpawnTransform(string parentNodeName)
	{
		this.parentTransformName = parentNodeName;
		this.spawnObject.spawnTransform = CachedUniqueTagObjectMap.GetObject(parentTransformName).transform;
	}
	
	public void OnDamaged(Health.OnDamagedParameters parameters)
	{
		// Killed damage never shows a popup. The type filter passes when the type matches or is
		// set to All.
		if(!parameters.killed && (parameters.damageType==damageType || damageType==Health.DamageType.All))
		{
			if(showWhen == ShowEvent.OnShot)
			{
				ShowMe();
				return;
			}
		}
		
		
		if(playerMovement!=null)
		{
			PlayerMovement.MovementState state = playerMovement.State;
			
			// The last-health events need healthLeft to equal exactly 1.
			if(!parameters.killed && parameters.healthLeft == 1f)
			{
				if(parameters.damageType==damageType || damageType==Health.DamageType.All)
				{
					if(showWhen == ShowEvent.LastHealthCover && state == PlayerMovement.MovementState.Cover)
					{
						ShowMe();
						return;
					}
				}
			}
			if(!parameters.killed && parameters.healthLeft == 1f)
			{
				if(parameters.damageType==damageType || damageType==Health.DamageType.All)
				{
					if(showWhen == ShowEvent.LastHealthRunning && state == PlayerMovement.MovementState.Run)
					{
						ShowMe();
						return;
					}
				}
			}
			
			if(!parameters.killed && (parameters.damageType==damageType || damageType==Health.DamageType.All))
			{
				if(showWhen == ShowEvent.OnShotInCover && state == PlayerMovement.MovementState.Cover)
				{
					ShowMe();
					return;
				}
			}
			if(!parameters.killed && (parameters.damageType==damageType || damageType==Health.DamageType.All))
			{
				if(showWhen == ShowEvent.OnShotRunning && state == PlayerMovement.MovementState.Run)
				{
					ShowMe();
					return;
				}
			}
		}
	}
	
	public void OnPickedUp()
	{
		if(showWhen == ShowEvent.PickedUp)
		{
			ShowMe();
		}
	}
	
	public void ShowMe()
	{
		if(!enabled)
			return;
				
		if(sharedSpawn)
		{
			if(sharedSpawnLastTime>Time.time)
			{
				return;
			}
		}
			
		if(showOnce)
		{
			if(showOncePopupData.HasShownPopup(spawnObject.spawnObject.name))
			{
				return;
			}
		}
		
		if(sharedSpawn)
		{
			sharedSpawnLastTime = Time.time + delay + sharedSpawnTimeOut;
		}
		
		Invoke("Spawn", delay);
	}
	
    public GameObject Spawn()
    {
		// Cancels any pending Invoke on this component, so a direct call also drops a scheduled
		// Spawn.
		CancelInvoke();

        bool cpy = spawnObject.spawnOnce;
        // spawnOnce is switched off only for this call and then restored, so the SpawnObject keeps
        // its own setting afterwards.
        spawnObject.spawnOnce = false;
        GameObject spawn = spawnObject.Spawn();
		showOncePopupData.MarkPopupAsShown(spawnObject.spawnObject.name);
        spawnObject.spawnOnce = cpy;
		return spawn;
    }
}
