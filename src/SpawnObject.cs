/*
 * Spawns pooled copies of a prefab at a transform, started by one chosen SpawnOn event such as
 * start-up, a delay, death, collision, trigger or being shot. Spawn places each copy and can
 * parent it, copy momentum and ignore collision with the spawner, then schedules further copies
 * until count is reached. Update counts spawnNext down and calls Spawn when it runs out; spawnNext
 * is shared by the delay timer and the interval timer.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour 
{
	public GameObject spawnObject;
	public float delay = 0;
	public enum SpawnOn { Start, Timeout, Death, Collision, Trigger, DeathTimeout, CustomEvent, OnShot};
	public SpawnOn spawnOn = SpawnOn.Timeout;
	public int count = 1;
	public float interval = 1f;
	public Transform spawnTransform;
	public bool parentToSpawnNode;
	public Rigidbody rigidbodyNode;
	public bool preserveMomentium;
	public bool spawnOnce = false;
	/// <summary>
	/// Never reset, so with spawnOnce set only the first call ever spawns.
	/// </summary>
	private bool spawnedOnce = false;
	public bool dontCollideWithSpawner = false;
	public bool useRealtimeDelta;
	public Vector3 spawnOffset = Vector3.zero;
	public Vector3 spawnAngularOffset = Vector3.zero;
	public bool useRotation = true;
	private bool killTriggered = false;
	protected int spawnedCount = 0;
	private float spawnNext = 0;
	
	public void Awake()
	{
		if( spawnTransform == null )
			spawnTransform = this.transform;
		
		if( rigidbodyNode == null )
			rigidbodyNode = this.rigidbody;
	}
	
	void Start () 
	{
		spawnNext = 0;
		spawnedCount = 0;
		if( spawnOn == SpawnOn.Timeout )
			spawnNext = delay;
		else if( spawnOn == SpawnOn.Start )
			Spawn();
	}
	
	void OnShot(Shootable.OnShotParameters shotParameters)
	{
		if( spawnOn == SpawnOn.OnShot )
		{
			Spawn();
		}
	}
	
	public virtual GameObject Spawn()
	{
		// Returns null when disabled or when spawnOnce has been used up; callers receive an object
		// only from the outer call.
		if( !(enabled) || (spawnOnce && spawnedOnce) )
			return null;
		
		spawnedCount++;
		spawnedOnce = true;
		
		Quaternion spawnRotation = Quaternion.identity;
		if( useRotation )
		{
			spawnRotation = spawnTransform.rotation;
		}

		// The position offset is added in world space, and the angular offset is applied after the
		// spawn transform's rotation.
		GameObject spawnedObject = ObjectPoolManager.InstantiatePooled( spawnObject, spawnTransform.position + spawnOffset, spawnRotation * Quaternion.Euler(spawnAngularOffset) );
		if( parentToSpawnNode )
		{
			spawnedObject.transform.parent = spawnTransform;
			// Reset so the copy takes the parent's scale instead of keeping its world scale.
			spawnedObject.transform.localScale = Vector3.one;
		}
		
		if( preserveMomentium )
		{
			Rigidbody rigidbodyComponent = spawnedObject.GetComponent<Rigidbody>();
			if( rigidbodyNode && rigidbodyComponent )
			{
				rigidbodyComponent.velocity = rigidbodyNode.velocity;
				rigidbodyComponent.angularVelocity = rigidbodyNode.angularVelocity;
			}
		}
		
		if( dontCollideWithSpawner && spawnedObject.collider != null && spawnTransform.collider != null )
			Physics.IgnoreCollision( spawnedObject.collider, spawnTransform.collider );

		// Example: count 3 with interval 1 spawns now, then once a second twice more. Interval 0
		// recurses here and spawns all three within this call.
		if( count > spawnedCount )
		{
			if( interval <= 0f )
				Spawn();
			
			spawnNext = interval;
		}

		return spawnedObject;
	}

	public virtual void Update()
	{
		float deltaTime = Time.deltaTime;
		// Uses DeltaRealtime.deltaRealtimeCapped in place of the scaled Time.deltaTime.
		if( useRealtimeDelta ) deltaTime = DeltaRealtime.deltaRealtimeCapped;

		// Only a positive countdown is advanced; reaching zero or below fires one Spawn, which may
		// set a new interval.
		if( spawnNext > 0f )
		{
			spawnNext -= deltaTime;
			if( spawnNext <= 0f )
			{
				Spawn();
			}
		}
	}
	
	void OnCollisionEnter()
	{
		if( spawnOn == SpawnOn.Collision )
			Spawn();
	}
	
	void OnTriggerEnter()
	{
		if( spawnOn == SpawnOn.Trigger )
			Spawn();
	}
	
	void OnKill( bool gameOver )
	{
		// Only the first OnKill acts. DeathTimeout starts the delay countdown instead of spawning
		// at once.
		if( killTriggered )
			return;
		
		if( spawnOn == SpawnOn.Death )
			Spawn();
		else if( spawnOn == SpawnOn.DeathTimeout )
			spawnNext = delay;
		
		killTriggered = true;
	}
	
	void TimeOutSpawn()
	{
		// Restarts the delay countdown whatever the SpawnOn mode is.
		spawnNext = delay;
	}
}
