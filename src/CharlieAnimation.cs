/*
 * Runs an enemy's lifecycle through Invoke timers. The enemy is hidden on the Disabled layer and
 * inactive until StartSpawn starts a countdown. When the countdown ends, Update calls Spawn, which
 * plays the spawn clip and then PopOut. PopOut plays the shoot clip and then calls Idle, and Idle
 * calls PopOut again, looping until deactivateAfterPopout destroys the object or loopingShoot
 * stops the chain. Every step calls CancelInvoke before scheduling, so only one pending step
 * exists at a time.
 */
using UnityEngine;

public class CharlieAnimation : MonoBehaviour {
	public float spawnDelay;
	public float randomSpawnDelay;
	public bool disableBeforeSpawn = true;
	public bool imediatelyVisible = false;
	public AnimationClip spawnAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip idleAnimation;
	public AnimationClip despawnAnimation;

	public float minWait;
	public float maxWait = 1;
	public LayerMask noAutoAimLayer = 0;
	public bool deactivateAfterPopout = false;
	public bool stopAnimationsOnDespawn = false;

	public GameObject[] noAutoAimLayerObject;

	public bool activated = true;
	public bool loopingShoot = false;

	private Animation animationNode;
	
	private int noAutoAimLayerIndex = 0;
	
	private int defaultLayer;
	private bool defaultLayerSet = false;
	private int disableLayer;

	private string spawnAnimationName = string.Empty;
	private string shootAnimationName = string.Empty;
	private string idleAnimationName  = string.Empty;
	private string despawnAnimationName  = string.Empty;
	public bool stopSpawn = false;

	public void  Awake() {

		animationNode = GetComponentInChildren<Animation>();
		
		if (spawnAnimation != null)
		{
			spawnAnimationName = spawnAnimation.name;
			if (animationNode[spawnAnimationName] == null)
			{
				animationNode.AddClip(spawnAnimation,spawnAnimationName);
			}
		}

		if (shootAnimation != null)
		{
			shootAnimationName = shootAnimation.name;
			if (animationNode[shootAnimationName] == null)
			{
				animationNode.AddClip(shootAnimation,shootAnimationName);
			}
		}

		if (idleAnimation != null)
		{
			idleAnimationName = idleAnimation.name;
			if (animationNode[idleAnimationName] == null)
			{
				animationNode.AddClip(idleAnimation,idleAnimationName);
			}
		}
		
		if (despawnAnimation != null)
		{
			despawnAnimationName = despawnAnimation.name;
			if (animationNode[despawnAnimationName] == null)
			{
				animationNode.AddClip(despawnAnimation,despawnAnimationName);
			}
		}

		// Whichever of Awake or OnFollowXYZAttach runs first records the layer, and the other
		// leaves it unchanged.
		if (!defaultLayerSet)
		{
			defaultLayer = gameObject.layer;
			defaultLayerSet = true;
		}




		disableLayer = LayerMask.NameToLayer("Disabled");
		
		int[] maskTobeUnmasked = LayerMaskUtility.MaskToIndcies(noAutoAimLayer);
		
		// Only the first index returned is used. An empty mask leaves layer 0.
		if (maskTobeUnmasked.Length > 0)
			noAutoAimLayerIndex = maskTobeUnmasked[0];
		
		if (!activated)
			return;

		Initialise();

	}

	public void OnFollowXYZAttach()
	{
		if (!defaultLayerSet)
		{
			defaultLayer = gameObject.layer;
			defaultLayerSet = true;
		}
	}

	static Bounds fakeAnimationBounds = new Bounds(Vector3.zero,new Vector3(10000,10000,10000));
	/// <summary>
	/// Plays the spawn clip at speed 0 and samples it, so the model is posed at the clip's first
	/// frame. It then stops and hides the object.
	/// </summary>
	public void Initialise()
	{
		if (spawnAnimation!=null)
		{
			animation.Stop();
			animationNode.Play(spawnAnimationName);
			animation[spawnAnimationName].speed = 0;
			animation.Sample();
			animation.Stop();
		}
		
		Disable();
	}

	/// <summary>
	/// The object is disabled once the despawn clip's length has elapsed. When disableBeforeSpawn
	/// is false it stays active.
	/// </summary>
	public void Despawn()
	{
		if (stopAnimationsOnDespawn)
		{
			animation.Stop();
		}

		CancelInvoke();
		float wait = 0;
		if (despawnAnimation!=null)
		{
			animation.CrossFade(despawnAnimationName);
			wait = despawnAnimation.length;

		}
		if (disableBeforeSpawn)
			Invoke("Disable",wait);
	}

	/// <summary>
	/// Moves the whole hierarchy to the Disabled layer before deactivating it. ReturnLayersToNormal
	/// undoes the layer change.
	/// </summary>
	void Disable()
	{
		gameObject.SetLayerRecursively(disableLayer);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only shows the enemy right away when it is not meant to stay hidden before spawning.
	/// </summary>
	public void SetStarted()
	{
		if (!disableBeforeSpawn)
		{
			Enable();
		}
	}

	void ReturnLayersToNormal()
	{
		gameObject.SetLayerRecursively(defaultLayer);
		if (noAutoAimLayerObject!=null)
			for (int i = 0;i < noAutoAimLayerObject.Length;i++)
			{
				if (noAutoAimLayerObject[i] != null)
					noAutoAimLayerObject[i].layer = noAutoAimLayerIndex;
			}
	}

	void Enable()
	{
		ReturnLayersToNormal();
		gameObject.SetActive(true);
	}

	public void StartSpawn()
	{
		if (stopSpawn)
			return;

		CancelInvoke();
		// With imediatelyVisible, layers are restored here instead of in Spawn.
		if (imediatelyVisible )
			if(disableBeforeSpawn)
				ReturnLayersToNormal();

		gameObject.SetActive(true);

		spawned = false;
		// For example, a spawnDelay of 1, a randomSpawnDelay of 2 and a random value of 0.25 give
		// 1.5 s. Adding float.Epsilon keeps the value positive even when both delays are 0, so
		// Spawn still waits for the first Update.
		updateSpawnDelay = float.Epsilon + spawnDelay + Random.value*randomSpawnDelay;

		enabled = true;
	}

	void Update()
	{
		if(!spawned)
		if (!stopSpawn)
		{
			// Time.deltaTime is already scaled, so the extra term speeds up the countdown in slow
			// motion. At timeScale 0.5 with deltaTime 0.01, 0.015 is subtracted. Above a timeScale
			// of 1 the extra term clamps to 0.
			updateSpawnDelay -= Time.deltaTime + Mathf.Clamp(1-Time.timeScale,0,1) * Time.deltaTime;
			if (updateSpawnDelay <= 0)
			{

				Spawn();
			}
		}
	}

	bool spawned = false;
	float updateSpawnDelay ;
	void Spawn()
	{
		spawned = true;
		
		if (!imediatelyVisible)
			ReturnLayersToNormal();
		SendMessage("OnSpawn",SendMessageOptions.DontRequireReceiver);
		float wait = 0;
		if (spawnAnimation != null)
		{
			animation.localBounds = fakeAnimationBounds;
			animationNode.Play(spawnAnimationName);
			animation[spawnAnimationName].speed = 1;

			wait =  spawnAnimation.length;
		}
		// With no spawn clip, PopOut is scheduled with a zero delay.
		Invoke("PopOut",wait);
	}
	void Idle()
	{
		if (enabled)
			if (idleAnimation != null)
				if (!animationNode[idleAnimationName].enabled)
				{
					animationNode.CrossFade(idleAnimationName);
				}

		CancelInvoke();
		// The idle wait is three times the z value of the difficulty entry indexed by the level
		// count.
		Invoke("PopOut",NewDate.Difficulties[GameModeManager.GetLevelCount()].z*3);
	}

	void PopOut()
	{
		float wait = 0;		
		// The else binds to the innermost if, so it runs when the shoot clip is already playing
		// and waits out the rest of the current loop. For example, a length of 2 and a time of 3.5
		// give 3.5 % 2 = 1.5, so the wait is 0.5.
		if (enabled)
			if (shootAnimation != null)
				if (!animationNode[shootAnimationName].enabled)
		{
			animationNode.CrossFade(shootAnimationName,0.1f);
			wait = animationNode[shootAnimationName].length;
		}
		else if (enabled)
			if (shootAnimation != null)
			{
				wait = shootAnimation.length - animationNode[shootAnimationName].time % shootAnimation.length;
			}





		CancelInvoke();

		// With loopingShoot set and deactivateAfterPopout unset, nothing further is scheduled.
		if (deactivateAfterPopout)
			Invoke("Deactivate",wait);
		else if (!loopingShoot)
				Invoke("Idle",wait);
	}

	/// <summary>
	/// Resumes the popout.
	/// </summary>
	public void ResumePopout()
	{
		// Restores normal speed and schedules Idle for the time left in the shoot clip.
		if (shootAnimation != null)
		{
			if (animationNode[shootAnimationName].enabled)
			{
				animationNode[shootAnimationName].speed = 1;
				Invoke("Idle",shootAnimation.length - animationNode[shootAnimationName].time);
			}
		}
	}
	
	/// <summary>
	/// Cancels every pending step and stops the spawn, shoot and idle clips. The despawn clip is
	/// left running.
	/// </summary>
	void OnKill(bool gameOver)
	{
		CancelInvoke();

		if (shootAnimation != null)
		{
			animationNode.Stop(shootAnimationName);
		}
		if (spawnAnimation != null)
		{
			animationNode.Stop(spawnAnimationName);
		}
		if (idleAnimation != null)
		{
			animationNode.Stop(idleAnimationName);
		}

		StopAllCoroutines();
	}
	
	void PrepareShot(int dummy)
	{
	}

	void Deactivate()
	{
		Destroy(gameObject);
	}

	public void BecomeInvincible()
	{
		// Does nothing if this object has no Health component.
		Health healthSystem = GetComponent<Health>();

		if (healthSystem != null)
		{
			healthSystem.HealthBecomeInvincible();
		}
	}

	public void BecomeVulnerable()
	{
		Health healthSystem = GetComponent<Health>();
		
		if (healthSystem != null)
		{
			healthSystem.HealthBecomeVulnerable();
		}
	}
}
