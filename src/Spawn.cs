/*
 * Marks a spawn or checkpoint point: whatever touches it, by trigger or by collision, is sent
 * these SpawnParameters through SendMessageUpwards as OnSpawnEnter or OnSpawnExit. The message
 * reaches the touching object and its parents, and no receiver is required.
 */
using UnityEngine;
using System;

public class Spawn : MonoBehaviour {
	public enum CheckpointType
	{
		None,
		DropOff,
		Instant
	}
	
	[Serializable]
	public class SpawnParameters {	
		public Transform spawnLocation;
		public CheckpointType checkpointType;
		public bool usePlayerPosition = true;
		public bool resetCameraY = true;
		public AnimationClip dayNightLightingAnimation;
	}
	public SpawnParameters spawnParameters;

	void Awake()
	{
		// Without an explicit location, the spawn point is this object's own transform.
		if( spawnParameters.spawnLocation == null )
			spawnParameters.spawnLocation = this.transform;
	}

	void OnTriggerEnter( Collider otherCollider )
	{
		otherCollider.gameObject.SendMessageUpwards("OnSpawnEnter", spawnParameters, SendMessageOptions.DontRequireReceiver );
	}
	
	void OnTriggerExit( Collider otherCollider )
	{
		otherCollider.gameObject.SendMessageUpwards("OnSpawnExit", spawnParameters, SendMessageOptions.DontRequireReceiver );
	}
	
	void OnCollisionEnter (Collision collision)
	{
		collision.gameObject.SendMessageUpwards("OnSpawnEnter", spawnParameters, SendMessageOptions.DontRequireReceiver );
	}
	
	void OnCollisionExit (Collision collision) 
	{
		collision.gameObject.SendMessageUpwards("OnSpawnExit", spawnParameters, SendMessageOptions.DontRequireReceiver );
	}
}
