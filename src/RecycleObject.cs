using UnityEngine;

/// <summary>
/// Pool an object automatically base on its components (i.e Particles, Sounds etc).
/// With respect to Availability, will not work if object is disabled - Workaround: generate in Start()/Awake()
/// </summary>
public class RecycleObject : MonoBehaviour 
{
    /// <summary>
    /// The recycle when shortest.
    /// </summary>
	public enum RecycleWhen
	{
        /// <summary>
        /// The longest.
        /// </summary>
		Longest,

        /// <summary>
        /// The shortest.
        /// </summary>
		Shortest,

        /// <summary>
        /// The custom.
        /// </summary>
		Custom
	}

	/// <summary>
	/// The delay.
	/// </summary>
	private float delay;

	/// <summary>
	/// The delay longest.
	/// </summary>
	private float delayLongest;

	/// <summary>
	/// The delay shortest.
	/// </summary>
	private float delayShortest;

    /// <summary>
    /// When to kill an object
    /// </summary>
    public RecycleObject.RecycleWhen recycleWhen;

    /// <summary>
    /// Will recycle on emitter energy termination
    /// </summary>
    public bool onEmitEnergyEnd = true;

    /// <summary>
    /// Will recycle on sound termination
    /// </summary>
    public bool onSoundEnd = true;

    /// <summary>
    /// Will recycle on animation termination
    /// </summary>
    public bool onAnimationEnd = true;
    
    /// <summary>
    /// Will use timeout to terminate and recycle the object.
    /// </summary>
    public bool onTimeout;

    /// <summary>
    /// Timeout in seconds
    /// </summary>
    public float timeout;

	/// <summary>
	/// Animation source
	/// </summary>
	public Animation animationComponent;

    /// <summary>
	/// Animation states - optimisation for garbage collector
	/// </summary>
	private AnimationState[] animationStates;

	/// <summary>
	/// Sound emitter
	/// </summary>
	public AudioSource audioSource; // not to confuse with audio hearing

    /// <summary>
    /// Particle emitter
    /// </summary>
    public ParticleEmitter emitter;

    /// <summary>
    /// Recycle the gameobject once it is disabled. (Else, it will be set on an inactive state.)
    /// </summary>
    public bool pooled = true;

    /// <summary>
    /// Gets the delay.
    /// </summary>
    public float GetDelay()
	{
		return delay;
	}

    /// <summary>
    /// Gets the delay longest.
    /// </summary>
    public float GetDelayLongest()
	{
		return delayLongest;
	}

    /// <summary>
    /// Gets the delay shortest.
    /// </summary>
    public float GetDelayShortest()
	{
		return delayShortest;
	}
	
	/// <summary>
	/// Awake this instance - Find emitter & audio source if not set
	/// </summary>
	private void Awake()
	{
		if (this.animationComponent == null)
		{
			this.animationComponent = this.animation;
		}
		if (this.animationComponent == null)
		{
			this.animationComponent = this.GetComponentInChildren<Animation>();
		}
		
		if (animationComponent != null)
		{
			this.animationStates = new AnimationState[this.animationComponent.GetClipCount()];
			int index = 0;
			foreach (AnimationState state in this.animationComponent)
			{
				animationStates[index] = state;
				index++;
			}
		}
		
		CalculateDelay();
	}

	/// <summary>
	/// Raises the end of level auto pool event destroy the gameobject - attached to events of the ObjecPoolManager
	/// </summary>
	private void OnEndOfLevelAutoPool()
	{
		this.CancelInvoke();
		this.Recycle();
	}

	/// <summary>
	/// Precalculate all shortest and longest delays.
	/// </summary>
	private void CalculateDelay()
	{
		float longest = 0.0f;
		bool hasStop = false;

        // shuriken default delay
		float shortest = float.MaxValue;

        if (this.emitter == null)
        {
           this.emitter = this.particleEmitter;
        }
        
        if (this.emitter == null)
        {
            this.emitter = this.GetComponentInChildren<ParticleEmitter>();            
        }

        if (this.onEmitEnergyEnd && this.emitter != null)
        {
            longest = Mathf.Max(longest, this.emitter.maxEnergy);
            shortest = Mathf.Min(shortest, this.emitter.minEnergy);
            hasStop = true;
        }

		if (this.audioSource == null)
		{
			this.audioSource = this.audio;
		}
		
		if (this.audioSource == null)
		{
			this.audioSource = this.GetComponentInChildren<AudioSource>();
		}

		if (onSoundEnd && this.audioSource != null && this.audioSource.clip != null)
		{
			longest = Mathf.Max(longest, this.audioSource.clip.length);
			shortest = Mathf.Min(shortest, this.audioSource.clip.length);
			hasStop = true;
		}
		
		if (onAnimationEnd && this.animationStates != null && this.animationStates.Length > 0)
		{
			for (int index = 0; index < this.animationStates.Length; index++)
			{
				AnimationState state = animationStates[index];

				if (state.enabled && state.speed > 0.0f)
				{
					float timeLeft = (state.length - state.time) / state.speed;
					longest = Mathf.Max(longest, timeLeft);
					shortest = Mathf.Min(shortest, timeLeft);
					hasStop = true;
				}
			}
		}
		
		if (onTimeout)
		{
			longest = Mathf.Max(longest, this.timeout);
			shortest = Mathf.Min(shortest, this.timeout);
			hasStop = true;
		}

		this.delayShortest = shortest;
		this.delayLongest = longest;
		this.delay = shortest;

		if (this.recycleWhen == RecycleObject.RecycleWhen.Longest)
			this.delay = longest;
		else if (!hasStop)
		{
			this.delayShortest = 0.0f;
			this.delay = 0.0f;
		}
	}
	
	/// <summary>
	/// Install an invoke anyway
	/// </summary>
	private void Start()
	{
		if (this.recycleWhen != RecycleObject.RecycleWhen.Custom)
			this.RecycleInSeconds(this.delay);
	}
	
	/// <summary>
	/// Recycle Gameobject in the Pool once everything done. Accessible for custom call.
	/// </summary>
	private void Recycle()
	{
		if (this.pooled)
		{
			ObjectPoolManager.DestroyPooled(this.gameObject);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Recycles the in seconds and cancel all invokations.
    /// </summary>
    /// <param name="delaySeconds">Delay seconds.</param>
    public void RecycleInSeconds(float delaySeconds)
	{
		this.CancelInvoke();
		this.Invoke("Recycle", delaySeconds);
	}
}
