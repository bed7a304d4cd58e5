/*
 * Tracks a hit-point value for a game object and turns damage into messages, effects, sounds,
 * animations and a delayed death. DamageHealth subtracts damage and sends OnDamaged to this object
 * and every kill listener. It then either calls Kill, or plays hurt feedback and restarts the
 * regeneration timer. Kill starts death feedback and schedules Death, which sends OnDeath and then
 * deactivates, destroys, respawns or keeps the object. A static list of enabled non-player
 * instances, kept by OnEnable and OnDisable, feeds GetFurthestActiveHealthDistance.
 */
using UnityEngine;
using System.Collections.Generic;

//! @cond
public class Health : MonoBehaviour
{
	/// <summary>
	/// Floor applied to an instance's depth in GetFurthestActiveHealthDistance when that instance
	/// has useMinDistance set.
	/// </summary>
	private const float MIN_HEALTH_DISTANCE = 80f;
	private const float DEFAULT_DISTANCE = float.MaxValue;

	public enum DamageType
	{
		Bullet = 0,
		Explosion,
		Spikes,
		Fall,
		Boulder,
		Blade,
		MummyTouch,
		All
	};

	public enum DeathOptions
	{
		Deactivate = 0,
		Respawn,
		Destroy,
		Nothing
	};

	public class OnDamagedParameters
	{
		public DamageType damageType;
		public bool killed;
		public float damage;
		public bool invulnerable;
		public int sprayId;
		public bool chainReaction; 
		public Vector3 point;
		public float healthLeft;
		public PlayerGun.WeaponType weaponType;
		public int shotPower;
		public Shootable.VictomType victomType;
		public bool autoPickupCoins = false;
		public bool playerJumping = false;
		public bool bonusBulletsActive = false;
	}

	public GameObject damageEffect;
	public GameObject deathEffect;
	public bool spawnDamageEffectOnShotPoint = false;

	public BlinkerParameters blinkerParameters;

	//max and starting health
	public float maxHealth = 1;
	public float startingHealth = 1;

	//animations
	public AnimationClip deathAnimation;
	public AnimationClip hurtAnimation;
	public bool stopAnimationsOnDeath = false;
	public Animation deathAnimationNode;

	public bool isKinematicOnDeath = true;
	public Rigidbody rigidbodyNode;

	public bool regenerateHealth = false;
	public float regenerationDelay = 1.0f;
	public bool useRegenerationRate = true;
	public float regenerationRate = 1.0f;

	public DeathOptions deathOption = DeathOptions.Deactivate;

	public GameObject[] killListeners;//meant for AI like deactivating enemy on occupation

	public AudioClip deathSound;
	public AudioClip[] deathSounds;
	public bool playHurtAfterDeath = true;
	public AudioClip hurtSound;
	public float pitchRangeMin = 1.0f;
	public float pitchRangeMax = 1.0f;
	public bool useMinDistance = true;

	public bool killComboOnDeath = false;
	public bool finishComboOnDamage = false;
	private ComboCounter comboCounter;

	//private properties
	private float health;
	/// <summary>
	/// A counter rather than a flag: each Invincible(true) adds one and each Invincible(false)
	/// removes one. Damage is ignored while it is above zero, so each source must release its own
	/// hold.
	/// </summary>
	public float invincible = 0;
	private bool regenerating = false;
	/// <summary>
	/// Shared by all instances; holds every enabled component whose tag is not Player.
	/// </summary>
	private static List<Health> activeHealth = new List<Health>(20);
	private static List<Health> activeHealthOnScreenScratch = new List<Health>(20);
	/// <summary>
	/// Frame whose result is held in cachedDistance; reset to -1 whenever the list changes so the
	/// next call recomputes.
	/// </summary>
	private static int futhestHealthCacheCalculatedFrame = 0;
	private static float cachedDistance = float.MaxValue;

	public float deathDelayAddition = 0;

	/// <summary>
	/// Finds the greatest depth along world z from the camera to registered instances near the
	/// view, at most once per frame. Example: camera at z 0, one instance at z 50 with
	/// useMinDistance (raised to 80) and one at z 120 without it gives 120.
	/// </summary>
	public static float GetFurthestActiveHealthDistance(Camera cam)
	{
		if (activeHealth.Count <= 0)
		{
			return DEFAULT_DISTANCE;
		}
		if (futhestHealthCacheCalculatedFrame == Time.frameCount)
		{
			return cachedDistance;
		}

		activeHealthOnScreenScratch.Clear();
		for (int i = 0; i < activeHealth.Count; i++)
		{
			Vector3 position;
			if (activeHealth[i].rigidbodyNode)
			{
				position = activeHealth[i].rigidbodyNode.position;
			}
			else
			{
				position = activeHealth[i].transform.position;
			}

			Vector3 screenPos = cam.WorldToViewportPoint(position);
			// Viewport coordinates run from 0 to 1 on screen; this accepts a margin of one full
			// screen width or height on each side.
			if (screenPos.x > -1f && screenPos.x < 2f && screenPos.y > -1f && screenPos.y < 2f)
			{
				activeHealthOnScreenScratch.Add(activeHealth[i]);
			}
		}

		// The cache frame is not stamped on this path, so later calls in the same frame scan the
		// list again.
		if (activeHealthOnScreenScratch.Count <= 0)
		{
			return DEFAULT_DISTANCE;
		}

		futhestHealthCacheCalculatedFrame = Time.frameCount;

		cachedDistance = 0;

		for (int i = 0; i < activeHealthOnScreenScratch.Count; i++)
		{
			float distance = activeHealthOnScreenScratch[i].transform.position.z - cam.transform.position.z;
			if (activeHealthOnScreenScratch[i].useMinDistance)
			{
				distance = Mathf.Max(MIN_HEALTH_DISTANCE, distance);
			}
			if (cachedDistance < distance)
			{
				cachedDistance = distance;
			}
		}

		return cachedDistance;
	}

	public float HealthPoints
	{
		get { return health; }
	}

	public void AddKillListener(GameObject newListener)
	{
		List<GameObject> listenersList = new List<GameObject>();
		listenersList.AddRange(killListeners);
		listenersList.Add(newListener);
		killListeners = listenersList.ToArray();
	}

	void Awake()
	{
		health = startingHealth;

		//adding needed clips to animation
		if (deathAnimationNode != null)
		{
			if (deathAnimation != null)
			{
				// Adds each clip only if the Animation component lacks one of that name, then
				// places it on layer 31 so it takes blending priority over clips on lower layers.
				if (deathAnimationNode[deathAnimation.name] == null)
				{
					deathAnimationNode.AddClip(deathAnimation, deathAnimation.name);
				}
				deathAnimationNode[deathAnimation.name].layer = 31;
			}
			if (hurtAnimation != null)
			{
				if (deathAnimationNode[hurtAnimation.name] == null)
				{
					deathAnimationNode.AddClip(hurtAnimation, hurtAnimation.name);
				}
				deathAnimationNode[hurtAnimation.name].layer = 31;
			}
		}

		//+listing all deathSounds
		if (deathSound != null)
		{
			// Puts the single deathSound first, followed by any array entries, so DamageHealth can
			// pick at random from one combined array.
			List<AudioClip> deathSoundsList = new List<AudioClip>();
			deathSoundsList.Add(deathSound);
			if (deathSounds != null && deathSounds.Length > 0)
			{
				deathSoundsList.AddRange(deathSounds);
			}
			deathSounds = deathSoundsList.ToArray();
		}
	}

	// Use this for initialization
	void Start()
	{
		GameObject comboCounterObject = CachedUniqueTagObjectMap.GetObject("ComboCounter");
		if (comboCounterObject)
		{
			comboCounter = comboCounterObject.GetComponent<ComboCounter>();
		}
	}

	public void OnEnable()
	{
		if (tag == "Player" )
		{
			return;
		}
		activeHealth.Add(this);
		futhestHealthCacheCalculatedFrame = -1;
	}

	public void OnDisable()
	{
		if (tag == "Player" )
		{
			return;
		}
		activeHealth.Remove(this);
		futhestHealthCacheCalculatedFrame = -1;
	}

	public bool Alive()
	{
		return health > 0;
	}

	/// <summary>
	/// Health may go below zero. killed is true only on the hit that crosses from above zero to
	/// zero or less, so later hits on a dead object report killed false and take the hurt path.
	/// </summary>
	public void DamageHealth(OnDamagedParameters parameters)
	{
		if ( invincible > 0 || !enabled )
		{
			return;
		}
		bool wasAlive = Alive();
		health -= parameters.damage;

		if ( tag == "Player" )
		{
			// Every accepted hit on a Player-tagged object lowers the shared medal count by one,
			// never below 1, and pushes the new count to the display.
			ScoreTally.minMedals -= 1;
			if ( ScoreTally.minMedals <= 1 )
			{
				ScoreTally.minMedals = 1;
			}
			SetMadelsShow.GetInstance().SetMadelsCounts( ScoreTally.minMedals );
		}

		parameters.killed = wasAlive && !Alive();
		parameters.healthLeft = health;

		//kill combo or not
		if (!parameters.killed || !killComboOnDeath)
		{
			// The combo is finished on damage unless this hit kills with killComboOnDeath set,
			// because Kill then calls KillCombo instead.
			if (finishComboOnDamage && comboCounter)
			{
				comboCounter.FinishCombo();
			}
		}

		SendMessage("OnDamaged", parameters, SendMessageOptions.DontRequireReceiver);

		for (int i = 0; i < killListeners.Length; i++)
		{
			GameObject listener = killListeners[i];
			if (listener != null)
			{
				listener.SendMessage("OnDamaged", parameters, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Zero damage still notifies listeners but skips effects, sounds, death and the
		// regeneration restart.
		if (parameters.damage == 0 )
		{
			return;
		}

		//deal with damage effect display
		if (damageEffect != null)
		{
			Vector3 damageEffectPosition = transform.position;
			if (spawnDamageEffectOnShotPoint)
			{
				damageEffectPosition = parameters.point;
			}
			else if (rigidbodyNode != null)
			{
				damageEffectPosition = rigidbodyNode.transform.position;
			}
			ObjectPoolManager.InstantiatePooled(damageEffect, damageEffectPosition, Quaternion.identity);
		}

		if (wasAlive && !Alive() )

		{
			//play random death sound if any and not playing already
			if (audio != null && deathSounds != null && deathSounds.Length > 0 && !audio.isPlaying )
			{
				int randomId = Random.Range(0, deathSounds.Length);
				audio.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
				audio.PlayOneShot(deathSounds[randomId]);
			}

			Kill(deathAnimation);
		}
		else
		{
			//play hurt sound only if we are not died from it
			if (audio != null && hurtSound != null && !audio.isPlaying )
			{
				// Also reached for hits on an already dead object; the hurt sound then plays only
				// if playHurtAfterDeath is set.
				if (playHurtAfterDeath || Alive())
				{
					audio.pitch = Random.Range(pitchRangeMin, pitchRangeMax);
					audio.PlayOneShot(hurtSound);
				}
			}

			//over-ride and restart hurt animation from the beging
			if (hurtAnimation != null && deathAnimationNode != null)
			{
				deathAnimationNode.Stop(hurtAnimation.name);
				deathAnimationNode.Play(hurtAnimation.name);
			}
		}

		// Each surviving hit cancels any pending or running regeneration and schedules it again,
		// so regeneration begins only after regenerationDelay seconds without damage.
		if ( Alive() && regenerateHealth )
		{
			StopRegeneration();
			CancelInvoke("StartRegeneration");
			Invoke("StartRegeneration", regenerationDelay);
		}
	}

	/// <summary>
	/// Adds the amount and caps the result at maxHealth; a negative amount lowers health without
	/// any death handling.
	/// </summary>
	public void Heal(int aid )
	{
		health += aid;
		if ( health > maxHealth )
		{
			health = maxHealth;
		}
	}

	private void StopRegeneration()
	{
		regenerating = false;
	}

	private void StartRegeneration()
	{
		regenerating = true;
	}

	/// <summary>
	/// While regenerating, health rises by regenerationRate per second, or jumps straight to
	/// maxHealth when useRegenerationRate is off. Regeneration stops once health exceeds maxHealth.
	/// </summary>
	private void Update()
	{
		if (regenerating)
		{
			if (useRegenerationRate)
			{
				health += regenerationRate * Time.deltaTime;
			}
			else
			{
				health = maxHealth;
			}

			if (health > maxHealth)
			{
				StopRegeneration();
			}
		}
	}

	public void ForceKill()
	{
		if ( health <= 0 )
		{
			return;
		}

		health = 0;
		Kill( deathAnimation );

		SendMessage( "OnForceKill", SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// Waits for the longer of the death clip and the blink, plus deathDelayAddition, before Death.
	/// Example: a 1.2 second clip, a 0.8 second blink and an addition of 0.5 schedule Death after
	/// 1.7 seconds.
	/// </summary>
	public void Kill( AnimationClip deathAnim )
	{
		float length = 0;

		StopRegeneration();
		CancelInvoke("StartRegeneration");

		//disable physics on death
		if ( rigidbodyNode != null )
		{
			rigidbodyNode.isKinematic = isKinematicOnDeath;
		}

		if (killComboOnDeath && comboCounter )
		{
			comboCounter.KillCombo();
		}

		//instantiate death effect
		if ( deathEffect != null )
		{
			Transform parent = transform;
			if ( rigidbodyNode != null )
			{
				parent = rigidbodyNode.transform;
			}
			GameObject death = ObjectPoolManager.InstantiatePooled( deathEffect, parent.position, Quaternion.identity );
			death.SendMessage( "SpawnedFromDeath", SendMessageOptions.DontRequireReceiver );
		}

		SendMessage("OnKill",true, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < killListeners.Length; i++)
		{
			GameObject listener = killListeners[i];
			if (listener != null)
			{
				listener.SendMessage("OnKill",true, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (deathAnimationNode != null && stopAnimationsOnDeath)
		{
			deathAnimationNode.Stop();
		}

		//play death anim
		if ( deathAnim != null && deathAnimationNode != null)
		{
			deathAnimationNode.CrossFade(deathAnim.name);
			length = Mathf.Max(length, deathAnimationNode[deathAnim.name].length);
		}

		//start blink on death
		if ( blinkerParameters != null )
		{
			length = Mathf.Max(length, blinkerParameters.StartBlink());
		}

		//invoke special death on death sequence over
		Invoke("Death", length + deathDelayAddition);
	}

	/// <summary>
	/// Listeners receive OnDeath before the object is deactivated or destroyed.
	/// </summary>
	void Death()
	{
		SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < killListeners.Length; i++)
		{
			GameObject listener = killListeners[i];
			if (listener != null)
			{
				listener.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
			}
		}
		switch (deathOption)
		{
			case DeathOptions.Nothing:
				break;
			case DeathOptions.Deactivate:
				{
					gameObject.SetActive(false);
					break;
				}
			case DeathOptions.Destroy:
				{
					Destroy(gameObject);
					break;
				}
			case DeathOptions.Respawn:
				{
					// This class's own OnRespawn handler also receives this message and, with
					// true, restores startingHealth.
					gameObject.SendMessage("OnRespawn", true);
					gameObject.SendMessage("OnRespawnLate", true);
					break;
				}
		}
	}

	public void HealthBecomeInvincible()
	{
		Invincible(true);
	}

	public void HealthBecomeVulnerable()
	{
		Invincible(false);
	}

	/// <summary>
	/// The parameter shadows the field, hence the this prefix. The count is clamped at zero so
	/// extra releases cannot build up credit.
	/// </summary>
	public void Invincible(bool invincible)
	{
		if (invincible)
		{
			this.invincible++;
		}
		else
		{
			this.invincible--;
			if (this.invincible < 0 )
			{
				this.invincible = 0;
			}
		}
	}

	private void OnRespawn(bool replenishHealth)
	{
		if (replenishHealth)
		{
			health = startingHealth;
		}
		regenerating = false;
	}

}
//! @endcond
