/*
 * Moves a player bullet straight to its target over its flight time with collisions off, then
 * resolves the hit with one ray query on arrival. LaunchBullet stores the shot settings before the
 * base Launch, and LaunchSpecific derives depth offsets from the target's z velocity and distance.
 * CastRayImpact passes the first Shootable hit to PlayerShooting and returns the bullet to the
 * pool, or explodes it when nothing was hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerBullet : Ballistic
{

	float damage = 1.0f;
	float bulletForce;
	public LayerMask priorityLayers = 0;
	public float autoAimRadius;
	float usedBulletRadius;
	
	PlayerShooting playerShooting;
	
	private Vector3 rayDirection = Vector3.zero;
	private List<RaycastHit> rayHitsList = new List<RaycastHit>(10);
	
	
	float targetZVelocity;
	float zRayOriginAdjustment;
	float zRayLengthAdjustment;
	bool targetZAdjusted;
	float spread;

	public void LaunchBullet(Vector3 target, Shootable shootable, int newSprayId, PlayerGun.WeaponType newWeaponType, float damage, float bulletRadius, float bulletForce, PlayerShooting playerShooting, float spread, float timeSinceLaunch, bool autoPickupCoins, bool isJumping)
	{
		this.damage = damage;
		this.bulletForce = bulletForce;
		// Radius grows 0.5% per unit of target depth: autoAimRadius 1, bulletRadius 2 and target.z
		// 100 give 2 × 1.5 = 3.
		usedBulletRadius = autoAimRadius * bulletRadius * (1f + target.z * 0.005f);
		this.playerShooting = playerShooting;
		this.spread = spread;
		
		targetZVelocity = 0.0f;
		
		// Speed rises 0.3% per unit of depth: speed 50 at z 100 gives 1/65.
		inverseSpeedDefault = 1f / (speed + speed * target.z * 0.003f);
			
		// Only shootables not predicted on shoot and having a rigidbody contribute a z velocity;
		// otherwise it stays 0.
		if(shootable != null && shootable && !shootable.predictPositionOnShoot && shootable.rigidbodyNode != null)
		{
			targetZVelocity = shootable.rigidbodyNode.velocity.z;
		}
		
		Launch(target, shootable, newSprayId, newWeaponType, playerShooting, timeSinceLaunch, autoPickupCoins, isJumping);
		
		// Dont collid with anything, will create explosion at the end (if no collision here)
		rigidbody.detectCollisions = false;
	}
	
	override protected void LaunchSpecific(Vector3 target, int newSprayId, PlayerGun.WeaponType newWeaponType)
	{
		float bulletTargetDistance = (target - playerShooting.transform.position).magnitude;
	
		rayDirection = (target - playerShooting.cam.transform.position).normalized;
		
		// Example: z velocity 0 and a target 20 units away give an origin offset of -1 - 6 = -7
		// and a ray length allowance of 4 × 7 = 28.
		zRayOriginAdjustment = zRayLengthAdjustment = targetZVelocity * flightTime;
	
		float zRayTargetAdjustment = -1f - 0.3f * bulletTargetDistance;
		zRayOriginAdjustment += zRayTargetAdjustment;
		targetZAdjusted = false;
	
		if(!shootableTarget.predictPositionOnShoot)
		{
			// When the player is not moving in +x, the target itself is shifted now and flagged so
			// CastRayImpact does not shift the ray origin a second time.
			if(playerShooting.rigidbody.velocity.x <= 0)
			{
				this.target = target + rayDirection * zRayOriginAdjustment;
				targetZAdjusted = true;
			}
		}
		
		zRayLengthAdjustment = 4f * (Mathf.Abs(zRayLengthAdjustment) + Mathf.Abs(zRayTargetAdjustment));
	}
	
	void FixedUpdate()
	{		
		if(launched)
		{
			float flightTimeElapsed = Time.time - launchTime;
			float flightProgress = flightTimeElapsed * inverseFlightTime;
			rigidbody.MovePosition(Vector3.Lerp(launchPosition, target, flightProgress)); 
			
			if(flightProgress>=1.0f)
			{
				CastRayImpact();
			}
		}
	}
	
	void CastRayImpact()
	{
		rayDirection = (target - playerShooting.cam.transform.position).normalized;	
	
		Ray bulletRay;
		
		if(targetZAdjusted)
		{
			bulletRay = new Ray(target, rayDirection);
		}
		else
		{	
			bulletRay = new Ray(target + rayDirection * zRayOriginAdjustment, rayDirection);
		}
		
		{
			rayHitsList.Clear();
			float originAdjustment = 0.0f;
			playerShooting.GetRayHitsList(ref rayHitsList, ref originAdjustment, bulletRay, zRayLengthAdjustment, usedBulletRadius, spread, false);
			
			bool isKilling = false;
			bool skipGroundRaycast = false;

  			for(int i = 0; i < rayHitsList.Count; ++ i)
			{
				RaycastHit hit = rayHitsList[i];
		
  				Shootable targetShootable = (hit.collider.gameObject).GetComponent<Shootable>();
				if(targetShootable == null) 
					continue;

				isKilling = true;
			
  				bool skip = false;
  				playerShooting.ShootInstantRay(hit, bulletRay, targetShootable, 1, null, damage, bulletForce, weaponType, target, explosionEffect, bulletRay.origin, 0f, autoPickupCoins, jumped, false, out skip);
				skipGroundRaycast |= skip;

  				// Only the first hit carrying a Shootable is used.
  				break;
  			}
			
			if(!skipGroundRaycast)
			{
				InGameAchievementManager.ResetAchievement("ace");
			}
			
			if(isKilling)
			{
				ObjectPoolManager.DestroyPooled(gameObject);
			}
			else
			{
				Explode();
			}
		}
	}
}
