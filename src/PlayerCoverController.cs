/*
 * Decides whether the player's layers collide with enemy bullet layers by switching
 * Physics.IgnoreLayerCollision for every pair of hero and filter layers. Aiming, jumping, landing,
 * cover changes, visibility, death, respawn and damage events each update one flag, then reapply
 * the combined ShouldCollideWithBullets rule. Leaving cover and surviving invulnerable damage add
 * timed protection through Invoke and a coroutine.
 */
using UnityEngine;
using System.Collections;

public class PlayerCoverController : MonoBehaviour 
{
	// Serialised variables
	public LayerMask heroLayers;
	public LayerMask filterLayers;

	// Quickly disables colliding with enemy bullets (and enemy fire blocks) after leaving cover to give player a chance
	public float leaveCoverDelay = 0.3f;

	// For kevlar invulnerability
	public BlinkerParameters invulnerabilityEffect;
	public string mainRendererName;

	PlayerMovement.MovementState currentMovementState = PlayerMovement.MovementState.Run;
	bool leaveCoverProtection = false;
	bool inCover = false;
	bool exposed = false;
	bool invulnerable = false;
	bool dead = false;
	bool jumping = false;
	bool onScreen = true;

	int[] heroLayersIndicies;
	int[] filterLayersIndicies;

	float ignoreCollisionTime;
	/// <summary>
	/// Seconds since the last collision toggle; reset on every reapply, even when the setting does
	/// not change.
	/// </summary>
	public float IgnoreCollisionTime{ get { return ignoreCollisionTime; } }

	bool ignoreCollision;
	public bool IgnoreCollision {get{return ignoreCollision;}}

	void Awake()
	{
		heroLayersIndicies = heroLayers.MaskToIndcies();
		filterLayersIndicies = filterLayers.MaskToIndcies();
		
		PlayerMovement playerMovement = GetComponent<PlayerMovement>();
		if(playerMovement != null)
		{
			playerMovement.stateChanged += OnPlayerMovementStateChange;
		}
	}

	void Update()
	{
		ignoreCollisionTime += Time.deltaTime;
	}

	void IgnoreLayerMaskCollision(bool ignore)	
	{
		for(int heroIndex = 0; heroIndex < heroLayersIndicies.Length; ++ heroIndex)
		{
			for(int enemyIndex = 0; enemyIndex < filterLayersIndicies.Length; ++ enemyIndex)
			{
				// IgnoreLayerCollision changes the project-wide layer matrix, so every object on
				// these layers is affected, not just this player.
				Physics.IgnoreLayerCollision(heroLayersIndicies[heroIndex], filterLayersIndicies[enemyIndex], ignore);
			}
		}
		ignoreCollision = ignore;
		ignoreCollisionTime = 0.0f;
	}


	bool ShouldCollideWithBullets
	{
		get
		{
			// Bullets hit only when grounded, not protected after leaving cover, in cover only
			// while exposed by aiming, not invulnerable, alive and on screen.
			return (!jumping && !leaveCoverProtection && (!inCover || exposed) && !invulnerable && !dead && onScreen);
		}
	}

	void OnAim()
	{
		exposed = true;
		IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	void OnAimOver()
	{
		exposed = false;
		CheckTriggerCoverAchevement();
		IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	void OnJump()
	{
		jumping = true;
		IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	void OnGrounded()
	{
		jumping = false;
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	void LeaveCoverDelay()
	{
		leaveCoverProtection = false;
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	void CheckTriggerCoverAchevement()
	{
		if(!exposed && inCover)
		{
			InGameAchievementManager.ReportAchievement("cover_1", 1);
		}
	}

	void OnPlayerMovementStateChange(PlayerMovement.MovementState state)
	{
		// Left cover
		if(currentMovementState == PlayerMovement.MovementState.Cover)
		{
			// Temporary protection
			inCover = false;
		
			// Leaving cover starts leaveCoverDelay of protection, cancelling a pending timer so it
			// runs in full; a change from cover to cover sets it here and clears it below.
			leaveCoverProtection = true;

			CancelInvoke("LeaveCoverDelay");
			Invoke("LeaveCoverDelay", leaveCoverDelay);
		}

		// In Cover
		if(state == PlayerMovement.MovementState.Cover)
		{ 
			// Re-entering cover cancels the pending timer and the protection.
			CancelInvoke("LeaveCoverDelay");
			
			inCover = true;
			leaveCoverProtection = false;

			CheckTriggerCoverAchevement();
		}
		
		currentMovementState = state;
		
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	// Kevlar protection
	void OnDamaged(Health.OnDamagedParameters parameters)
	{
		// If has kevlar, turn on temporary invulnerability
		if(!parameters.killed && parameters.invulnerable)
			StartCoroutine (Invulnerability ());
	}

	void OnBecameVisible()
	{
		onScreen = true;
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	void OnBecameInvisible()
	{
		onScreen = false;
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	public void OnKill(bool gameOver)
	{
		dead = true;
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}

	public void OnRespawnLate(bool replenishHealth)
	{
		dead = false;
		StartCoroutine(Invulnerability());
	}

	IEnumerator Invulnerability()
	{
		invulnerable = true;

		gameObject.SendMessage("Invincible", true);
 
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);

		// Effect: Blinking (only works when we have no material clash)
		if(invulnerabilityEffect != null)
		{
			invulnerabilityEffect.targets = GetComponentsInChildren<Renderer>(); // Renderers may be mist after runtime (destroyed)
			// Invulnerability lasts as long as StartBlink reports; without an effect it is
			// switched on and off in the same frame.
			yield return new WaitForSeconds(invulnerabilityEffect.StartBlink()); 
		}

		invulnerable = false;

		gameObject.SendMessage("Invincible", false);
 
        IgnoreLayerMaskCollision(!ShouldCollideWithBullets);
	}
}
