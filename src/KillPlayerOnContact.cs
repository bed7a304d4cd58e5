using UnityEngine;
using System.Collections;

// This script lets you kill the player when they touch the gameObject that the script
// resides on (generally common for traps).
// It plays the given death animation,
// and spawns a particle effect at the position of the player, if given.

public class KillPlayerOnContact : MonoBehaviour
{
	public PlayerAnimationSet deathAnimation;
	public GameObject collisionEffect;
	public Health.DamageType damageType;
	public Collider ownCollider;
	public Collider[] otherOwnColliders;
	public float collisionResetAdditionalDelay = 0.2f; // give some time for the player to settle after the chopper puts them on the ground
	
	private Health.OnDamagedParameters parameters = new Health.OnDamagedParameters();
	
	static private bool playerBeingKilled = false;

	private void Awake()
	{
		playerBeingKilled = false;

		if (ownCollider == null)
		{
			ownCollider = collider;
		}
	}

	private void KillPlayer(Vector3 collisionPoint, GameObject hero, Collider heroCollider)
	{
		Health heroHealth = hero.GetComponent<Health>();
		PlayerMovement heroPlayerMovement = hero.GetComponent<PlayerMovement>();

		Physics.IgnoreCollision(heroCollider, ownCollider);
		foreach (Collider collider in otherOwnColliders)
		{
			Physics.IgnoreCollision(heroCollider, collider);
		}
		
		// if hero dying or already dead (for randomised rotating traps multiple collision may occur)
		if (!heroPlayerMovement.AliveAndAble() || playerBeingKilled)
		{
			StartCoroutine(ContactDeathOver(heroPlayerMovement, heroCollider));
			return;
		}

		if (collisionEffect != null)
		{
			ObjectPoolManager.InstantiatePooled(collisionEffect, collisionPoint, Quaternion.identity);
		}

		// play animation first
		playerBeingKilled = true;
		hero.GetComponent<PlayerRollLanding>().enabled = false;
		PlayerAnimation heroPlayerAnimation = hero.GetComponent<PlayerAnimation>();
		heroPlayerAnimation.SetStateAnimations(deathAnimation);
		parameters.damage = 3f;
		parameters.invulnerable = false;
		parameters.damageType = damageType;
		parameters.point = collisionPoint;

		// then kill
		heroHealth.DamageHealth(parameters);

		string achievement = string.Empty;

		switch (damageType)
		{
			case Health.DamageType.Spikes:
				achievement = "impale";
				break;
			case Health.DamageType.MummyTouch:
				achievement = "mummy_touch";
				break;
			case Health.DamageType.Boulder:
				achievement = "boulder_kill";
				break;
			case Health.DamageType.Blade:
				achievement = "blade_death";
				break;
			case Health.DamageType.Fall:
				achievement = "fall_death";
				break;
		}

		if (achievement != string.Empty)
		{
			InGameAchievementManager.ReportAchievement(achievement, 1);
		}

		if (hero.GetComponent<Health>().Alive())
		{
			hero.SendMessage("OnKill",false);
			StartCoroutine(FakePlayerRespawn(hero, heroPlayerAnimation.GetAnimationPlayTimeLeft(PlayerAnimation.PlayerAnimationType.Death)));
		}
		
		//else continue to ignore the collision between ownCollider and heroCollider
		StartCoroutine(ContactDeathOver(heroPlayerMovement, heroCollider));
	}

	// Kinematic TriggerCollider comes this route, but only because the player 
	// uses a slidingObjectMover (which touches the object by moving to ensure trigger ignores active ragdolls) otherwise
	// we would use the character controller path.
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.attachedRigidbody == null)
			return;
		
		GameObject colliderTouchPlayer = collider.attachedRigidbody.gameObject;
		
		if (colliderTouchPlayer.tag != "Player")
			return;

		KillPlayer(colliderTouchPlayer.transform.position, colliderTouchPlayer, collider);
	}

	// Character collider passes through this, as it's just Move'd by the CharacterController
	private void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.attachedRigidbody == null)
			return;
		
		GameObject heroTouch = collision.collider.attachedRigidbody.gameObject;
		
		if (heroTouch.tag != "Player")
			return;

		KillPlayer(collision.contacts[0].point, heroTouch, collision.collider);
	}

	IEnumerator FakePlayerRespawn(GameObject hero, float delay)
	{
		yield return new WaitForSeconds(delay);
		hero.SendMessage("OnRespawn",false);
		hero.SendMessage("OnRespawnLate",false);
		hero.GetComponent<PlayerRollLanding>().enabled = true;
	}
	
	IEnumerator ContactDeathOver(PlayerMovement playerMovement, Collider heroCollider)
	{
		while (!playerMovement.AliveAndAble())
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(collisionResetAdditionalDelay);
		
		Physics.IgnoreCollision(heroCollider, ownCollider, false);
		for (int i = 0; i < otherOwnColliders.Length; i++)
		{
			Physics.IgnoreCollision(heroCollider, otherOwnColliders[i], false);
		}
			
		playerBeingKilled = false; // ready for hitting another obstacle and killing the player again
	}
}
