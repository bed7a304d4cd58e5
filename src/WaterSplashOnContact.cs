/*
 * Makes bodies behave as if in water while inside this trigger. Entering halves a body's speed and
 * raises its drag. Staying applies a depth-scaled upward force and spawns splash or ripple effects
 * at the surface, rate-limited per collider. Exiting forgets the collider and resets its drag. The
 * two dictionaries are keyed by collider and filled and emptied together.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterSplashOnContact : MonoBehaviour
{
	public GameObject splashEffect = null;
	public GameObject rippleEffect = null;
	
	public float minSplashInterval = 0.2f;
	public float minSplashSpeed = 0.2f;
	public float minRippleInterval = 0.2f;

	/// <summary>
	/// Acceleration at full depth. Multiplied by a depth clamped to 0–0.5, it gives at most 75
	/// upward.
	/// </summary>
	private Vector3 waterUpForce = new Vector3(0.0f, 150.0f, 0.0f);

	//Time since I last spawned my particle on each trigger
	private Dictionary< Collider, float > canSpawnListTimer = new Dictionary<Collider, float>(10);
	
	//Speed of the collider the last time i spawned, shows if it's stopped or not
	private Dictionary< Collider, Vector3 > canSpawnListSpeed = new Dictionary<Collider, Vector3>(10);
	
	void OnTriggerEnter(Collider otherCollider)
	{
		if (null != otherCollider.attachedRigidbody)
		{
			if (false == otherCollider.attachedRigidbody.isKinematic)
			{
				// Kinematic bodies are skipped because their velocity is driven by code rather
				// than physics.
				otherCollider.attachedRigidbody.velocity = otherCollider.attachedRigidbody.velocity / 2.0f;
			}
			
			if (otherCollider.attachedRigidbody.useGravity)
			{
				otherCollider.attachedRigidbody.drag = 3.0f;
				otherCollider.attachedRigidbody.angularDrag = 1.0f;
			}
		}
	}
	
	void OnTriggerStay(Collider otherCollider)
	{
		if (null != otherCollider.attachedRigidbody)
		{
			if (otherCollider.attachedRigidbody.tag != "Player")
			{
				float dist = transform.position.y - otherCollider.attachedRigidbody.position.y;
				// The depth of the body below this object's y, clamped. A body 0.2 below gets `150
				// × 0.2 = 30` upward acceleration, and a body above the surface gets none.
				dist = Mathf.Clamp(dist, 0, 0.5f);
				otherCollider.attachedRigidbody.AddForce(waterUpForce * dist, ForceMode.Acceleration);
			}
			else
			{
				// Player-tagged bodies get no buoyancy. The achievement is reported on every stay
				// call instead.
				InGameAchievementManager.ReportAchievement("splash_around", 1);
			}
				
			bool canSpawnIt = true;
			GameObject effectToSpawn = splashEffect;
			
			// It's on the list, don't immediately add it in and take it out again
			if (canSpawnListTimer.ContainsKey(otherCollider))
			{
				// Stillnesss check first
				Vector3 diff = (otherCollider.transform.position - canSpawnListSpeed[otherCollider]) * DeltaRealtime.inverseFixedDeltaTime;
				// The stored position changes only when an effect spawns, so this displacement
				// spans the time since the last spawn, scaled by `inverseFixedDeltaTime`. A result
				// below `minSplashSpeed` counts as still and picks the ripple with its own
				// interval.
				if (diff.magnitude < minSplashSpeed)
				{
					effectToSpawn = rippleEffect;
					canSpawnIt = Time.time - canSpawnListTimer[otherCollider] >= minRippleInterval;
				}
				else
				{
					canSpawnIt = Time.time - canSpawnListTimer[otherCollider] >= minSplashInterval;
				}
			}
			else
			{
				// On the first stay call the collider is recorded and `canSpawnIt` stays true, so
				// an effect spawns at once.
				canSpawnListTimer.Add(otherCollider, Time.time);
				canSpawnListSpeed.Add(otherCollider, otherCollider.transform.position);
			}
			
			if (canSpawnIt)
			{
				// With no effect assigned, this returns before the timer updates, so the check
				// repeats on every later call.
				if (null == effectToSpawn) return;
				Vector3 splashPosition = otherCollider.transform.position;
				// The effect is placed under the collider at the water's surface height.
				splashPosition.y = transform.position.y;
				ObjectPoolManager.InstantiatePooled(effectToSpawn, splashPosition, Quaternion.identity);
				
				//Then update the time
				canSpawnListTimer[otherCollider] = Time.time;
				canSpawnListSpeed[otherCollider] = otherCollider.transform.position;
			}
		}
	}
	
	void OnTriggerExit(Collider otherCollider)
	{
		if (canSpawnListTimer.ContainsKey(otherCollider))
		{
			canSpawnListTimer.Remove(otherCollider);
		}
		if (canSpawnListSpeed.ContainsKey(otherCollider))
		{
			canSpawnListSpeed.Remove(otherCollider);
		}
		if (null == otherCollider.attachedRigidbody) return;
		// Drag is reset to fixed values rather than to whatever the body had before entering.
		otherCollider.attachedRigidbody.drag = 0.0f;
		otherCollider.attachedRigidbody.angularDrag = 0.05f;
	}
}
