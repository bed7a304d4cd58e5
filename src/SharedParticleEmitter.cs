/*
 * Emits bursts of particles at this object's position when it starts, when it is enabled, or at
 * intervals in Update, using an emitter found by name through SharedParticleManager or else on
 * this object or its children. Initialise runs once, deferred from Awake or forced by the first
 * Emit. It resolves the emitter and switches off its continuous emission, so particles appear only
 * from Emit. Emit moves the emitter here and then either emits a random count directly or scales
 * sizes and velocities by camera distance. Any size changes are put back after emitting.
 */
using UnityEngine;

public class SharedParticleEmitter : MonoBehaviour 
{
    // CONFIGURATION FROM INSPECTOR
	public bool emitOnUpdate = false;
	public bool emitOnStart = true;
	public bool emitOnEnable = true;
	public float emissionInterval = 1.0f;
	public bool worldSpaceSize = true;
	public string emitterTag = string.Empty;
	public string emitterName = string.Empty;
	public ParticleEmitter emitter;
	
	private float nextEmission;
	public float minSpawnVelocity;
	public float maxSpawnVelocity;
	public bool overrideEmitterVelocity = false;
	public bool uniformRotationDistribution = false;
	public bool useUICamera = false;
	public bool overrideWorldSize = false;
	public float overrideWorldMinSize;
	public float overrideWorldMaxSize;
	public bool inheritRotaiton = false;
	
	private bool intialised = false; //used so that we don't have to kill our firstframe performance, but rather do it at instantiation.
	
	void Awake()
	{
		// A zero-delay Invoke moves Initialise out of Awake. If Emit runs before the Invoke fires,
		// Emit calls Initialise itself and the flag stops a second run.
		this.Invoke("Initialise", 0.0f);
	}
	
	void Initialise()
	{
		// flagged no need to re initialise as its already been done at startup.
		if (intialised)
		{
			return;
		}
		
		intialised = true;
		
		// An empty tag never logs. A tag that differs from the lookup name does, e.g. tag "A" with
		// name "B".
		if (this.emitterTag != this.emitterName && this.emitterTag != string.Empty)
		{
			Debug.LogError("Shared Emitter out of date. object: " + this.gameObject.name + " emitterTag: " + this.emitterTag);
		}
		
		// Lookup order is the assigned emitter, then the named shared effect, then a component on
		// this object, then one in its children.
		if (this.emitter == null && this.emitterName != string.Empty)
		{
			GameObject sharedEffect = SharedParticleManager.GetSharedEffect(this.emitterName);
			if (sharedEffect != null)
			{
				this.emitter = sharedEffect.GetComponent<ParticleEmitter>();
			}
		}
		
		if (this.emitter == null)
		{
			this.emitter = this.particleEmitter;
		}
		
		if (this.emitter == null)
		{
			this.emitter = this.GetComponentInChildren<ParticleEmitter>();
		}
		
		// turn-off the emitter turn on will be when desired
		if (this.emitter != null)
		{
			this.emitter.emit = false;
		}
	}
	
	void Start()
	{
		if (this.emitOnStart)
		{
			this.Emit();
		}
	}
	
	public void Emit()
	{
		// check emitter has been assigned
		if (!this.intialised)
		{
			this.Initialise();
		}
		
		if (this.emitter != null)
		{
			this.emitter.transform.position = this.transform.position;
			// Rotation is reset each call, so it is the identity unless inheritRotaiton copies
			// this transform's rotation.
			this.emitter.transform.rotation = Quaternion.identity;
			
			if (this.inheritRotaiton)
			{
				this.emitter.transform.rotation = this.transform.rotation;
			}
			
			if (this.worldSpaceSize)
			{
				float origMinSize = 0.0f;
				float origMaxSize = 0.0f;
				if (this.overrideWorldSize)
				{
					origMinSize = this.emitter.minSize;
					origMaxSize = this.emitter.maxSize;
					this.emitter.minSize = this.overrideWorldMinSize;
					this.emitter.maxSize = this.overrideWorldMaxSize;
				}
				
				// The float Random.Range result is truncated, so an emission range of 2.0 to 5.0
				// gives 2 to 5 particles, and 5 only at exactly 5.0.
				this.emitter.Emit((int)(Random.Range(this.emitter.minEmission, this.emitter.maxEmission)));
				
				if (this.overrideWorldSize)
				{
					this.emitter.minSize = origMinSize;
					this.emitter.maxSize = origMaxSize;
				}
			}
			else
			{
				Camera mainCamera = null;
				if (this.useUICamera)
				{
					mainCamera = CachedUniqueTagObjectMap.GetObject("UICamera").camera;
				}
				else
				{
					mainCamera = Camera.main;
				}

				// simulate world space size values
				float origMinSize = this.emitter.minSize;
				float origMaxSize = this.emitter.maxSize;
				float distanceModifier = 1.0f;
				Vector3 up = Vector3.up;
				Vector3 forward = Vector3.forward;
				
				// get the size to be scale up the particles to make them appear the size they are specified in screenspace
				if (mainCamera != null)
				{
					// Multiplying by camera distance keeps the apparent size fixed. At 10 units, a
					// 0.1 size becomes 1.0.
					distanceModifier = Vector3.Distance(mainCamera.transform.position, this.transform.position);
					this.emitter.minSize = origMinSize * distanceModifier;
					this.emitter.maxSize = origMaxSize * distanceModifier;
					up = mainCamera.transform.up;
					forward = mainCamera.transform.forward;
				}
				
				// The integer Random.Range excludes the maximum, so bounds 2 and 5 give 2, 3 or 4.
				// A result of zero skips every branch below.
				int emitCount = Random.Range((int)this.emitter.minEmission, (int)this.emitter.maxEmission);
				
				// emit the shuriken particles
				if (emitCount > 0 && this.uniformRotationDistribution && this.overrideEmitterVelocity)
				{
					float spacePerParticle = (1f / emitCount);
					for (int index = 0; index < emitCount; index++)
					{
						// Each particle gets an equal angle step around the camera forward axis.
						// With 4 particles, directions sit at 0, 90, 180 and 270 degrees from
						// camera up.
						Vector3 dirPerParticle = Quaternion.AngleAxis(360f * spacePerParticle * index, forward) * up;
						
						Vector3 vel = dirPerParticle * Random.Range(this.minSpawnVelocity, this.maxSpawnVelocity) * distanceModifier;
						
						this.emitter.Emit(this.emitter.transform.position, 
				                 vel, Random.Range(this.emitter.minSize, this.emitter.maxSize), Random.Range(this.emitter.minEnergy, this.emitter.maxEnergy), Color.white);;
					}
				}
				else if (emitCount > 0 && this.overrideEmitterVelocity)
				{
					for ( int index = 0; index < emitCount; index ++ )
					{
						Vector3 spawnVelocity = this.emitter.localVelocity;
						
						spawnVelocity.x += Random.Range(-this.emitter.rndVelocity.x, this.emitter.rndVelocity.x);
						spawnVelocity.y += Random.Range(-this.emitter.rndVelocity.y, this.emitter.rndVelocity.y);
						spawnVelocity.z += Random.Range(-this.emitter.rndVelocity.z, this.emitter.rndVelocity.z);
						
						// If the random offsets cancel to zero, the full local plus random
						// velocity is used instead.
						if (spawnVelocity.sqrMagnitude == 0)
						{
							spawnVelocity = this.emitter.localVelocity + this.emitter.rndVelocity;
						}
						
						// The zero check keeps a zero vector from being normalized. Lengths are
						// clamped to the range, e.g. with min 2 and max 5, length 1 becomes 2 and
						// length 8 becomes 5.
						if (spawnVelocity.sqrMagnitude > 0)
						{
							if (spawnVelocity.magnitude < this.minSpawnVelocity)
							{
								spawnVelocity = spawnVelocity.normalized * this.minSpawnVelocity;
							}
							else if (spawnVelocity.magnitude > this.maxSpawnVelocity)
							{
								spawnVelocity = spawnVelocity.normalized * this.maxSpawnVelocity;
							}
						}
						
						spawnVelocity = spawnVelocity * distanceModifier;
						
						this.emitter.Emit(this.emitter.transform.position, 
				                 spawnVelocity, Random.Range(this.emitter.minSize, this.emitter.maxSize), Random.Range(this.emitter.minEnergy, this.emitter.maxEnergy), Color.white);;
					}
				}
				else if (emitCount > 0)
				{
					this.emitter.Emit(emitCount);
				}
				
				// reset the size back as our one true origin
				this.emitter.minSize = origMinSize;
				this.emitter.maxSize = origMaxSize;
			}
		}
	}
	
	void Update()
	{
		// check if this is an outside influenced object
		if (this.emitOnUpdate && this.nextEmission < Time.time)
		{
			this.Emit();
			// nextEmission starts at zero, so the first eligible Update emits at once. Later
			// bursts are at least emissionInterval apart.
			nextEmission = (Time.time + this.emissionInterval);
		}
	}

	void OnEnable()
	{
		if (this.emitOnEnable)
		{
			// OnEnable runs before Start, so with both flags at their default of true, a newly
			// created object emits here and again in Start.
			this.Emit();
		}
	}
}
