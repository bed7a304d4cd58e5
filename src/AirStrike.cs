/*
 * Drops a timed run of pooled bombs across a box around the objects returned by
 * CharlieSet.GetActiveCharlies. Awake precomputes the fall offset and the run duration, and
 * registers for the post-load message that caches the player's transform, which OnUseItem and
 * DropBomb both need. OnUseItem sizes the target box and starts the run. Update then releases one
 * bomb whenever the randomized interval expires, shows the remaining whole seconds on the HUD
 * button, and sends OnItemUseOver when the duration ends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AirStrike : MonoBehaviour
{
	public GameObject bombPrefab;
	public int bombCount = 10;
	public float initialDropDelay = 0.1f;
	public float bombInterval = 0.1f;
	public float intervalVariation = 0.03f;
	public Vector3 halfMinScatter = new Vector3(3,0,3);
	public Vector3 halfBuffer = new Vector3(5,0,0);
	public float dropHeight = 30f;
	public Vector3 initialVelocity = new Vector3(5,-1,0);
	public ConsumableItemHUDButton hudButton;
	
	private Vector3 min = Vector3.zero;
	private Vector3 max = Vector3.zero;
	private Vector3 initialPlayerPosition = Vector3.zero;
	private List<GameObject> activeCharlies;
	private float dropPositionXOffset;
	private float dropPositionX;
	private float dropStepX;
	private int droppedCount;
	private Transform playerTransform;
	
	private float dropTimer;
	private float timer;
	private float airStrikeDuration;
	private bool airStrikeActive;
	
	void Awake()
	{
		// Estimates fall time from dropHeight plus initialVelocity.y under gravity: the defaults
		// give 29 over 4.905, about 2.43 s. Bombs therefore start about 12 units back in x to
		// offset their drift of 5 units per second.
		float delay = Mathf.Sqrt( Mathf.Abs((dropHeight + initialVelocity.y) / (0.5f * Physics.gravity.y)));
		dropPositionXOffset = delay * -initialVelocity.x;
		airStrikeDuration = GetAirStrikeDuration();
		InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );
	}

	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
	}

	public void OnPostLoad()
	{
		GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
		
		if( player != null )
		{
			playerTransform = player.transform;
		}
	}
	
	public void ResetPowerUp()
	{
		airStrikeActive = false;
	}

	void Update()
	{
		if (airStrikeActive)
		{
			if (droppedCount < bombCount)
			{
				dropTimer -= Time.deltaTime;
				if (dropTimer <= 0)
				{
					DropBomb();
				}
			}

			timer += Time.deltaTime;
			if (timer < airStrikeDuration)
			{
				hudButton.timerDisplay.text = Mathf.CeilToInt( airStrikeDuration - timer).ToString();
			}
			else
			{
				airStrikeActive = false;
				SendMessage("OnItemUseOver", SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	void OnUseItem()
	{
		InGameAchievementManager.ReportAchievement("air_strike", 1);

		activeCharlies = CharlieSet.GetActiveCharlies();
		
		initialPlayerPosition = playerTransform.position;
		
		// With no active Charlies the box is just the point offset (10,0,20) from the player,
		// before the buffer is added.
		min = max = initialPlayerPosition + new Vector3(10,0,20);
		
		for (int i = 0; i < activeCharlies.Count; i++)
		{
			Vector3 charliePosition = activeCharlies[i].transform.position;
			if (i == 0)
			{
				min = charliePosition;
				max = charliePosition;
			}
			else
			{
				min.x = Mathf.Min(min.x, charliePosition.x);
				min.z = Mathf.Min(min.z, charliePosition.z);
				
				max.x = Mathf.Max(max.x, charliePosition.x);
				max.z = Mathf.Max(max.z, charliePosition.z);
			}
		}

		min -= halfBuffer;
		max += halfBuffer;
		
		dropPositionX = min.x;
		if (bombCount > 1)
		{
			// Spreads the bombs evenly from min.x to max.x; a single bomb goes at the centre
			// instead.
			dropStepX = (max.x - min.x) / (bombCount - 1);
		}
		else
		{
			dropPositionX = (min.x + max.x) * 0.5f;
		}

		audio.Play();
		airStrikeActive = true;
		droppedCount = 0;
		dropTimer = initialDropDelay;
		timer = 0;
	}

	private float GetAirStrikeDuration()
	{
		// Upper bound for the run, since each interval is at most bombInterval plus
		// intervalVariation; the defaults give 0.1 + 9 × 0.13 = 1.27, rounded up to 2 seconds.
		return Mathf.Ceil( initialDropDelay + (bombCount - 1) * (bombInterval + intervalVariation) );
	}

	private void DropBomb()
	{
		Vector3 dropPosition = Vector3.zero;

		// Adds the player's x movement since the strike began, so the bomb lanes move along with
		// the player.
		dropPosition.x = playerTransform.position.x - initialPlayerPosition.x + dropPositionXOffset + dropPositionX + UnityEngine.Random.Range(-halfMinScatter.x, halfMinScatter.x);
		dropPosition.z = UnityEngine.Random.Range(min.z, max.z) + UnityEngine.Random.Range(-halfMinScatter.z, halfMinScatter.z);
		dropPosition.y = dropHeight + playerTransform.position.y;

		GameObject bomb = ObjectPoolManager.InstantiatePooled(bombPrefab, dropPosition, Quaternion.identity);
		bomb.rigidbody.velocity = initialVelocity;

		dropPositionX += dropStepX;
		droppedCount++;
		dropTimer = bombInterval + UnityEngine.Random.Range(-intervalVariation, intervalVariation);
	}
}
