/*
 * Removes a spawned effect after a delay worked out once in Awake from its particle emitter's
 * energy, its audio clip length, its enabled animation states and an optional timeout. Each
 * enabled source adds a candidate delay, and recycleWhen picks the longest or the shortest. Start
 * schedules Recycle with that delay, which returns the object to the pool or deactivates it, while
 * an end-of-level message recycles at once.
 */
using UnityEngine;

public class RecycleAfter : MonoBehaviour {
	/// <summary>
	/// Longest waits for the slowest source, Shortest for the first to finish.
	/// </summary>
	public enum RecycleWhen{
		Longest,
		Shortest,
	}

	public RecycleWhen recycleWhen;

	public bool onTimeout;

	public bool onEmitEnergyEnd = true;
	public bool onSoundEnd = true;
	public bool onAnimationEnd = true;

	public float timeout;

	public Animation animationComponent;
	public AudioSource audioSource;
	public ParticleEmitter emitter;

	public bool pooled = true;
	float delay;
	AnimationState[] animationStates;

	public float GetDelay(){
		return delay;
	}

	// Use this for initialization
	void Awake () {

		if(this.animationComponent == null){
			this.animationComponent = animation;
		}

		if(this.animationComponent == null){
			this.animationComponent = GetComponentInChildren<Animation>();
		}

		// cache all animation states
		if(animationComponent != null){
			// Sized by clip count and filled by enumerating the component's states.
			animationStates = new AnimationState[animationComponent.GetClipCount()];
			int i = 0;
			foreach(AnimationState animState in animationComponent){
				animationStates[i] = animState;
				++i;
			}
		}

		CalculateDelay();
	}

	void OnEndOfLevelAutoPool(){
		// Cancels the pending Invoke so the object is not recycled a second time.
		CancelInvoke();
		Recycle();
	}

	void CalculateDelay(){
		float maxDelay = 0;
		bool success = false;
		// Starts at the largest float so the first candidate always replaces it.
		float minDelay = float.MaxValue;

		if(emitter == null){
			emitter = particleEmitter;
		}

		if(emitter == null){
			emitter = GetComponentInChildren<ParticleEmitter>();
		}
		// calculate the max case
		if(onEmitEnergyEnd && emitter != null){
			maxDelay = Mathf.Max (maxDelay, emitter.maxEnergy);
			minDelay = Mathf.Min (minDelay, emitter.minEnergy);
			success = true;
		}

		if(audioSource == null){
			audioSource = audio;
		}

		if(audioSource == null){
			audioSource = GetComponentInChildren<AudioSource>();
		}

		if(onSoundEnd && audioSource != null && audioSource.clip != null){
			maxDelay = Mathf.Max (maxDelay, audioSource.clip.length);
			minDelay = Mathf.Min (minDelay, audioSource.clip.length);
			success = true;
		}

		// animation cannot loop for delay calculation
		if(onAnimationEnd && animationStates != null && animationStates.Length > 0){
			for(int i = 0; i < animationStates.Length; ++i){
				AnimationState animState = animationStates[i];

				if(!animState.enabled || animState.speed <= 0){
					continue;
				}
				
				// the actual play time of the clip (exclude blending time)
				float delay = (animState.length - animState.time) / animState.speed;
				maxDelay = Mathf.Max (maxDelay, delay);
				minDelay = Mathf.Min (minDelay, delay);
				success = true;
			}
		}

		if(onTimeout){
			maxDelay = Mathf.Max (maxDelay, timeout);
			minDelay = Mathf.Min (minDelay, timeout);
			success = true;
		}

		// apply delay
		delay = minDelay;
		if(recycleWhen == RecycleWhen.Longest){
			delay = maxDelay;
		}
		else if(!success){
			delay = 0;
		}
	}
	
	void Start () {
		// Clears any earlier scheduled call so only one Recycle is pending.
		CancelInvoke();
		Invoke("Recycle", delay);
	}

	void Recycle(){
		if(pooled){
			ObjectPoolManager.DestroyPooled(gameObject);
		}
		else{
			this.gameObject.SetActive(false);
		}
	}
}
