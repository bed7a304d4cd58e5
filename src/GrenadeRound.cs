/*
 * A ballistic round whose position is set on each physics step instead of being simulated. Launch
 * sets the lifetime, the arc height and whether to steer toward the target's latest position. Each
 * FixedUpdate switches to full collision shortly before arrival and moves the round along a
 * straight path plus a parabolic lift. It explodes on arrival when steering, or when its lifetime
 * runs out.
 */
using UnityEngine;

public class GrenadeRound : Ballistic 
{
	public float arcHeightFactor = 1.0f;
	private float arcHeight;
	
	private bool predictPositionOnShoot = false;
	
	private float lifeTime;
	private float maxLifeTime = 30.0f;
	private Vector3 lastKnownShootablePosition = Vector3.zero;
	
	protected override void LaunchSpecific(Vector3 target, int newSprayId, PlayerGun.WeaponType newWeaponType)
	{
		lifeTime = maxLifeTime;
		
		// The arc is flatter for steep shots and zero straight up or down. With factor 1,
		// normalized y 0.6 and flightTime 2, the height is 0.8.
		arcHeight = arcHeightFactor * (1.0f - Mathf.Abs(velocity.normalized.y)) * flightTime;
		
		if(shootableTarget != null)
		{
			predictPositionOnShoot = shootableTarget.predictPositionOnShoot;
		}
		else
		{
			predictPositionOnShoot = false;
		}
		
		UpdateSeekableVariables();
	}
	
	void UpdateSeekableVariables()
	{
		if(shootableTarget == null)
		{
			return;
		}
		
		lastKnownShootablePosition = shootableTarget.transform.position;
	}

	void FixedUpdate ()
	{
		if(launched)
		{
			UpdateSeekableVariables();
			
			// Turn on full collision if we are near the target
			if(!fullCollisionOn && launchTime + flightTime - fullCollisionBufferTime < Time.time)
			{
				gameObject.layer = fullCollisionLayer;
				fullCollisionOn = true;
			}
			
			// Set up difference between projected startPos and endPos
			float elapsedTime = Time.time - launchTime;
			
			float lerpParameter = elapsedTime / flightTime;
			
			// Maps progress 0..1 to -1..1, so 1 - a² is 0 at launch and at arrival and 1 at the
			// midpoint. At progress 0.25, a is -0.5 and the lift is 0.75 of arcHeight.
			float a = 2.0f * lerpParameter - 1.0f;
			
			if(predictPositionOnShoot)
			{
				// Capping a keeps the lift at zero past arrival instead of going negative.
				if(a > 1.0f)
				{
					a = 1.0f;
				}
				
				Vector3 parabPos = new Vector3(0.0f, (1.0f - a*a) * arcHeight, 0.0f);
				
				// The end point is the target's position refreshed this step, so the round follows
				// a moving target.
				rigidbody.MovePosition(Vector3.Lerp(launchPosition, lastKnownShootablePosition, lerpParameter) + parabPos);
				
				// Check whether we have reached the destination.
				if(lerpParameter >= 1.0f)
				{
					collider.enabled = false;
					Explosion explosion = Explode();
					explosion.InitiateExplosion(0);
				}
			}
			else
			{
				Vector3 parabPos = new Vector3(0.0f, (1.0f - a*a) * arcHeight, 0.0f);
				rigidbody.MovePosition(launchPosition + (velocity * (elapsedTime)) + parabPos);
			}
			
			// A fallback explosion after maxLifeTime seconds of flight.
			lifeTime -= Time.deltaTime;
			if(lifeTime < 0)
			{
				Explode();
			}
		}
	}
}
