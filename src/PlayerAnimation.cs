/*
 * Maps each PlayerAnimationType slot to a clip name on one Animation component, then plays or
 * cross-fades that clip, swapping in an alternate clip while hero time is active. Every play call
 * cancels any pending return to Idle and, when asked, schedules CrossFadeIdleAnimation through
 * Invoke for when the clip should finish, so non-idle actions fall back to Idle by themselves.
 * Types listed in blockingAnimationTypes send OnBlockingAnimationStart and OnBlockingAnimationEnd
 * as play calls move into and out of them. Kill, respawn and animation-changer messages go through
 * the same play paths, and Update reports achievement time while the cartwheel clip is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAnimation : MonoBehaviour
{
	public enum PlayerAnimationType
	{
		Idle,
		Throw,
		Aim, 
		Reload,
		Death,
		Respawn,
		Jump,
		Climb,
		Roll,
		NewWeapon,
		CoverBored,
		Special,
		JumpShoot,
		Cartwheel,
		/// <summary>
		/// Count sizes the per-type arrays; None comes after it, so it has no slot and works only
		/// as a "no animation" marker.
		/// </summary>
		Count,
		
		None,
	};
	
	public Animation animationNode;
	
	/// <summary>
	/// Clip names indexed by type; a slot stays null until an animation set supplies a name for it.
	/// </summary>
	string[] animations = new string [(int)PlayerAnimationType.Count];

	bool[] blockingAnimations = new bool[(int)PlayerAnimationType.Count];
	public PlayerAnimationSet defaultAnimations;
	public float defaultFadeLength = 0.2f;
	public PlayerAnimationType[] blockingAnimationTypes;
	
	bool blocking = false;
	public bool Blocking
	{
		get { return blocking; }
	}
	
	PlayerAnimationType currentAnimation = PlayerAnimationType.None;
	public PlayerAnimationType CurrentAnimation
	{
		get { return currentAnimation; }
	}
	
	/// <summary>
	/// Name of the clip actually playing, which differs from animations[(int)currentAnimation]
	/// while a hero-time swap is in use.
	/// </summary>
	string currentClipName = string.Empty;
	public string CurrentClipName
	{
		get { return currentClipName; }
	}
	
	/// <summary>
	/// Maps a normal clip name to its hero-time clip name; filled in Awake.
	/// </summary>
	Dictionary<string, string> heroTimeAnimations = new Dictionary<string, string>(10);
	public HeroTimeAnimationSwap[] heroTimeAnimationDef;
	bool heroTimeActive = false;
	public AnimationClip cartwheelAnimation;
	string cartwheelAnimationName = string.Empty;
	
	/// <summary>
	/// Replays the current type without retaining time, but only if the playing clip has a
	/// hero-time replacement; the play path then resolves that replacement.
	/// </summary>
	public void ActivateHeroTime()
	{
		heroTimeActive = true;
		if(heroTimeAnimations.ContainsKey(currentClipName))
		{
			CrossFadeAnimation(currentAnimation, false);
		}
	}
	
	public void DeactivateHeroTime()
	{
		heroTimeActive = false;
		
		if(currentClipName == cartwheelAnimationName)
		{
			// stop doing the cartwheel animation because hero time just ended
			CrossFadeAnimation(currentAnimation, false);
		}
	}
	
	[System.Serializable]
	public class HeroTimeAnimationSwap
	{
		public AnimationClip normalAnimation;
		public AnimationClip heroTimeAnimation;
	}
	
	// Use this for initialization
	void Awake ()
	{
		// Loads default names before the blocking flags are set up; only non-empty entries of the
		// set are copied.
		if(defaultAnimations != null)
		{
			SetStateAnimations(defaultAnimations);
		}
		
		for(int i = 0; i < blockingAnimations.Length; ++i)
		{
			blockingAnimations[i] = false;
		}

		// Each listed type must be below Count, because it is used directly as an index into
		// blockingAnimations.
		for(int i = 0; i < blockingAnimationTypes.Length; ++i)
		{
			blockingAnimations[(int)blockingAnimationTypes[i]] = true;
		}
		
		// Seeds currentClipName so that retainIdleTime and the hero-time checks have a clip to
		// compare against from the first call.
		if(animationNode.clip != null)
		{
			currentClipName = animationNode.clip.name;
		}
		
		for(int i = 0; i < heroTimeAnimationDef.Length; ++i)
		{
			// If two entries share a normal clip, the later entry overwrites the earlier one.
			heroTimeAnimations[heroTimeAnimationDef[i].normalAnimation.name] = heroTimeAnimationDef[i].heroTimeAnimation.name;
		}
		cartwheelAnimationName = cartwheelAnimation.name;
	}
	
	/// <summary>
	/// Invoke, IsInvoking and CancelInvoke all find the method by this string, so renaming
	/// CrossFadeIdleAnimation means changing every string too.
	/// </summary>
	void InvokePlayIdleAnimation(float delay)
	{
		Invoke("CrossFadeIdleAnimation", delay);
	}
	
	/// <summary>
	/// A new speed changes how long the clip has left, so the pending idle return is cancelled and,
	/// if the state is enabled, rescheduled from the new remaining time; a speed of zero or less
	/// gives -1 and nothing is rescheduled.
	/// </summary>
	public void SetAnimationSpeed(PlayerAnimationType type, float speed)
	{
		string animationName = animations[(int)type];
		
		if(animationNode[animationName] == null)
		{
			return;
		}
		
		if(IsInvoking("CrossFadeIdleAnimation"))
		{
			CancelInvoke("CrossFadeIdleAnimation");
		}
		animationNode[animationName].speed = speed;
		
		if(animationNode[animationName].enabled)
		{
			float idleDelay = GetAnimationPlayTimeLeft(animationName);
			
			if(idleDelay >= 0)
			{
				InvokePlayIdleAnimation(idleDelay);
			}
		}
	}

	/// <summary>
	/// Same cancel-and-reschedule pattern as SetAnimationSpeed, because jumping to another time
	/// changes how much of the clip remains.
	/// </summary>
	public void SetAnimationTime(PlayerAnimationType type, float time)
	{
		string animationName = animations[(int)type];
		if(animationNode[animationName] == null)
		{
			return;
		}
		
		if(IsInvoking("CrossFadeIdleAnimation"))
		{
			CancelInvoke("CrossFadeIdleAnimation");
		}
		animationNode[animationName].time = time;
	
		if(animationNode[animationName].enabled)
		{
			float idleDelay = GetAnimationPlayTimeLeft(animationName);
			
			if(idleDelay >= 0)
			{
				InvokePlayIdleAnimation(idleDelay);
			}
		}
	}

	/// <summary>
	/// Same pattern again, setting the position as a fraction of clip length instead of seconds.
	/// </summary>
	public void SetAnimationNormailzedTime(PlayerAnimationType type, float normalizedTime)
	{
		string animationName = animations[(int)type];
		if(animationNode[animationName] == null)
		{
			return;
		}
		
		if(IsInvoking("CrossFadeIdleAnimation"))
		{
			CancelInvoke("CrossFadeIdleAnimation");
		}
		animationNode[animationName].normalizedTime = normalizedTime;
	
		if(animationNode[animationName].enabled)
		{
			float idleDelay = GetAnimationPlayTimeLeft(animationName);
			
			if(idleDelay >= 0)
			{
				InvokePlayIdleAnimation(idleDelay);
			}
		}
	}

	void CrossFadeIdleAnimation()
	{
		CrossFadeAnimation(PlayerAnimationType.Idle, true);
	}
	
	public float GetAnimationPlayTimeLeft(PlayerAnimationType type)
	{
		return GetAnimationPlayTimeLeft(animations[(int)type]);
	}

	/// <summary>
	/// Example: length 2, time 5, speed 2 gives curTime 5 % 2 = 1 and returns (2 - 1) / 2 = 0.5
	/// seconds; a speed of zero or less returns -1, which callers treat as "do not schedule idle".
	/// </summary>
	float GetAnimationPlayTimeLeft(string animationName)
	{
		float animationSpeed = animationNode[animationName].speed; // if we get rid of speed, change to 1.0f;
		if(animationSpeed > 0)
		{
			float clipLength = animationNode[animationName].length;
			float curTime = animationNode[animationName].time % clipLength; // clamp to clip time so that it can be greater than one repeated
			return (clipLength - curTime) / animationSpeed;
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the idle delay it scheduled; returns 0 when it stops early or invokeIdle is false,
	/// and -1 when the clip has no positive speed.
	/// </summary>
	public float PlayAnimationInternal(PlayerAnimationType type, bool retainIdleTime, bool invokeIdle)
	{
		
		string animationName = animations[(int)type];
		
		// During hero time the swapped clip is used; if it is already playing nothing restarts,
		// and it always starts from time 0.
		if(heroTimeActive && heroTimeAnimations.ContainsKey(animationName))
		{
			animationName = heroTimeAnimations[animationName];
			if(animationName == currentClipName)
			{
				return 0;
			}
			retainIdleTime = false;
		}

		if(animationNode[animationName] == null)
		{
			return 0;
		}
		
		// Cancels a pending idle return so an older timer cannot cut the new animation short.
		if(IsInvoking("CrossFadeIdleAnimation"))
		{
			CancelInvoke("CrossFadeIdleAnimation");
		}
		
		float idleDelay = 0;
		float lastTime = 0.0f;
		if(retainIdleTime)
		{
			lastTime = animationNode[currentClipName].time;
		}
		
		// Same clip as the one already set: currentClipName is left unchanged. Example with fade
		// 0.2 and a 1 s looping clip at time 0 and speed 1: idle comes after 1 + (-0.2 + 1) - 0.2
		// = 1.6 s. The same clip without a loop gives 1 - 0.2 - 0.2 = 0.6 s, never below 0.
		if(animationNode[animationName].clip == animationNode.clip)
		{
			// We are playing another animation on this same clip. Respect its wrap mode
			float extraTime = -defaultFadeLength;
			if(animationNode[animationName].wrapMode == WrapMode.Loop || animationNode[animationName].wrapMode == WrapMode.PingPong)
			{
				// Cannot override a loop
				animationNode.PlayQueued(animationName);
				// Increase idle delay by how far away the next clip is
				extraTime += animationNode[animationName].length;
			}
			else
			{
				animationNode[animationName].time = lastTime;
			}
			if(invokeIdle)
			{
				idleDelay = GetAnimationPlayTimeLeft(animationName);
				
				if(idleDelay >= 0)
				{
					idleDelay += extraTime;
					idleDelay -= defaultFadeLength;
					idleDelay = Mathf.Max(0, idleDelay);
					InvokePlayIdleAnimation(idleDelay);
				}
			}
		}
		else
		{
			// Stop then Play restarts the state from the beginning; the clip and name are updated
			// before the retained time is applied.
			animationNode.Stop(animationName);
			animationNode.Play(animationName);
			animationNode.clip = animationNode[animationName].clip;
			currentClipName = animationName;
			animationNode[animationName].time = lastTime;
			if(invokeIdle)
			{
				idleDelay = GetAnimationPlayTimeLeft(animationName);
				if(idleDelay >= 0)
				{
					idleDelay -= defaultFadeLength;
					idleDelay = Mathf.Max(0, idleDelay);
					InvokePlayIdleAnimation(idleDelay);
				}
			}
		}
		
		// OnBlockingAnimationStart is sent while Blocking is still false, and
		// OnBlockingAnimationEnd after it is already false; a message is sent only when the state
		// changes.
		if(blockingAnimations[(int)type] && !blocking)
		{
			SendMessage("OnBlockingAnimationStart");
			blocking = true;
		}
		else if(!blockingAnimations[(int)type] && blocking)
		{
			blocking = false;
			SendMessage("OnBlockingAnimationEnd");
		}
		
		return idleDelay;
	}
	
	/// <summary>
	/// Like PlayAnimationInternal, but branches on whether the target state is already enabled
	/// instead of on whether it uses the current clip.
	/// </summary>
	float CrossFadeAnimationInternal(PlayerAnimationType type, bool retainIdleTime, float fadeLength, QueueMode queueMode, PlayMode playMode, bool invokeIdle)
	{
		
		string animationName = animations[(int)type];
		
		if(heroTimeActive && heroTimeAnimations.ContainsKey(animationName))
		{
			animationName = heroTimeAnimations[animationName];
			if(animationName == currentClipName)
			{
				return 0;
			}
			retainIdleTime = false;
		}

		if(animationNode[animationName] == null)
		{
			return 0;
		}
		
		if(IsInvoking("CrossFadeIdleAnimation"))
		{
			CancelInvoke("CrossFadeIdleAnimation");
		}
		
		float idleDelay = 0;
		float lastTime = 0.0f;
		if(retainIdleTime)
		{
			lastTime = animationNode[currentClipName].time;
		}
		
		if(animationNode[animationName].enabled)
		{

			float extraTime = -defaultFadeLength;
			
			// For a loop that is already running, this waits for the current loop to finish before
			// playing again, so idle is scheduled one clip length further away, less the fade.
			if(animationNode[animationName].wrapMode == WrapMode.Loop || animationNode[animationName].wrapMode == WrapMode.PingPong)
			{
				// Do not blend between loops
				animationNode.CrossFadeQueued(animationName, fadeLength, queueMode, playMode);
				// Increase idle delay by how far away the next clip is
				extraTime += animationNode[animationName].length; // it is about to be put off until the loop is over
				animationNode.clip = animationNode[animationName].clip;
				currentClipName = animationName;
			}
			else
			{
				animationNode.Stop(animationName);
				animationNode.Play(animationName);
				animationNode[animationName].time = lastTime;
				
				animationNode.clip = animationNode[animationName].clip;
				currentClipName = animationName;
			}
			if(invokeIdle)
			{
				idleDelay = GetAnimationPlayTimeLeft(animationName);
				if(idleDelay >= 0)
				{
					idleDelay += extraTime;
					InvokePlayIdleAnimation(idleDelay);
				}
			}
		}
		else
		{
			// In this branch the Invoke delay has the fade taken off, but the value returned does
			// not, so OnRespawn waits for the full remaining time.
			animationNode.CrossFade(animationName, fadeLength, playMode);
			animationNode.clip = animationNode[animationName].clip;
			currentClipName = animationName;
			animationNode[animationName].time = lastTime;
			if(invokeIdle)
			{
				idleDelay = GetAnimationPlayTimeLeft(animationName);
				if(idleDelay >= 0)
				{
					InvokePlayIdleAnimation(idleDelay - defaultFadeLength);
				}
			}
		}
		
		if(blockingAnimations[(int)type] && !blocking)
		{
			SendMessage("OnBlockingAnimationStart");
			blocking = true;
		}
		else if(!blockingAnimations[(int)type] && blocking)
		{
			blocking = false;
			SendMessage("OnBlockingAnimationEnd");
		}
		
		return idleDelay;
	}
	
	public void StopAnimation(PlayerAnimationType type)
	{
		// An unassigned slot is null here, and the method then does nothing.
		string animationName = animations[(int)type];
		if(animationName == null)
		{
			return;
		}
		animationNode.Stop(animationName);
	}

	public float PlayAnimation(PlayerAnimationType type, bool retainIdleTime, bool invokeIdle)
	{
		currentAnimation = type;
		return PlayAnimationInternal(type, retainIdleTime, invokeIdle);
	}
	
	/// <summary>
	/// Schedules a return to Idle for every type except Idle, so Idle never schedules itself.
	/// </summary>
	public float PlayAnimation(PlayerAnimationType type, bool retainIdleTime)
	{
		currentAnimation = type;
		return PlayAnimationInternal(type, retainIdleTime, type != PlayerAnimationType.Idle);
	}
	
	public float CrossFadeAnimation(PlayerAnimationType type, bool retainIdleTime)
	{
		return CrossFadeAnimation(type, retainIdleTime, defaultFadeLength, PlayMode.StopSameLayer);
	}
	
	public float CrossFadeAnimation(PlayerAnimationType type, bool retainIdleTime, float fadeLength, PlayMode playMode)
	{
		currentAnimation = type;
		// Idle cross-fades right away; other types queue behind running clips when the loop-queue
		// path is taken.
		QueueMode queueMode = (type == PlayerAnimationType.Idle?QueueMode.PlayNow : QueueMode.CompleteOthers);
		return CrossFadeAnimationInternal(type, retainIdleTime, fadeLength, queueMode, playMode, type != PlayerAnimationType.Idle);
	}
	
	void OnKill(bool gameOver)
	{
		// Calls the internal method directly, so currentAnimation keeps its old type; Death stops
		// all layers and never returns to Idle.
		CrossFadeAnimationInternal(PlayerAnimationType.Death, false, defaultFadeLength, QueueMode.PlayNow, PlayMode.StopAll, false);
	}

	public void OnRespawn(bool replenishHealth)
	{
		// If the respawn slot is missing the returned time is 0, and OnRespawnAnimationOver is
		// sent on the next invoke.
		float time = CrossFadeAnimation(PlayerAnimationType.Respawn, false);
		Invoke("RespawnAnimationOver", time);
	}
	
	void RespawnAnimationOver()
	{
		SendMessage("OnRespawnAnimationOver");
	}
	
	public void SetStateAnimations(PlayerAnimationSet animaitonsSet)
	{
		if(animaitonsSet == null)
		{
			Debug.LogError(gameObject.name + " " + this.GetType() + ".SetStateAnimations(): animationSet == null.");
			return;
		}
		SetStateAnimations(animaitonsSet.Aniamtions);
	}
	
	/// <summary>
	/// Null or empty entries keep their previous name, so a set can override only some slots;
	/// newAnimations needs at least Count entries.
	/// </summary>
	public void SetStateAnimations(string[] newAnimations)
	{
		for(int i = 0; i < animations.Length; ++i)
		{
			if(newAnimations[i] == null || newAnimations[i] == string.Empty)
			{
				continue;
			}
				
			animations[i] = newAnimations[i];
		}
	}
	
	public void OnChangePlayerAnimations(PlayerAnimationChanger animationChanger)
	{
		SetStateAnimations(animationChanger.playerAnimations);
		
		// A forced type is used only if it is a real slot and is either the current type or
		// explicitly requested; otherwise forceChangeAny replays the current type so the new clip
		// names take effect.
		if(animationChanger.forceImediateChange != PlayerAnimationType.None && animationChanger.forceImediateChange != PlayerAnimationType.Count
			&& (animationChanger.forceImediateChange == currentAnimation || animationChanger.changeToForceImediateChangeAnimation))
		{
			CrossFadeAnimation(animationChanger.forceImediateChange, animationChanger.retainIdleTime);
		}
		else if(animationChanger.forceChangeAny)
		{
			CrossFadeAnimation(CurrentAnimation, animationChanger.retainIdleTime);
		}
	}
	
	public void Sample()
	{
		animationNode.Sample();
	}
	
	public void Update()
	{
		// Each frame in which the cartwheel state is enabled adds the capped real-time delta to
		// the "cartwheel" achievement.
		if(animationNode[cartwheelAnimationName].enabled)
		{
			InGameAchievementManager.ReportAchievement("cartwheel", DeltaRealtime.deltaRealtimeCapped);
		}
	}
}
