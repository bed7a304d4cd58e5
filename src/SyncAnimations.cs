/*
 * Drives follower animation clips from the playback position of a leader clip, either in seconds
 * or in normalized time. The leader is either assigned directly or found by tag after loading.
 * Followers are frozen at speed 0, and their time is written every LateUpdate and optionally at
 * Start, where they are also sampled.
 */
using UnityEngine;

public class SyncAnimations : MonoBehaviour 
{
	public Animation leaderAnimation;
	public string leadAnimationTag = string.Empty;	
	public AnimationClip leaderAnimationClip;	
	
	public FollowerAnimation[] followerAnimations;
	
	public bool syncOnStart = true;
	public bool synceOnUpdate = true;
	
	public enum SyncTimeType
	{
		SyncTime,
		SyncNormalizedTime
	}
	
	public SyncTimeType syncTimeType = SyncTimeType.SyncNormalizedTime;
	
	[System.Serializable]
	public class FollowerAnimation
	{
		public Animation animationNode;
		public AnimationClip[] animationsToSync;
	}
		
	private void SyncFollowerAnimations()
	{
		// Nothing happens until a leader is found, and leaderAnimationClip must be set even when
		// the leader comes from a tag.
		if (leaderAnimation == null || leaderAnimationClip == null || followerAnimations == null)
		{
			return;
		}
		
		// In normalized mode, a leader halfway through its clip gives 0.5, which puts a 4 s
		// follower clip at 2 s.
		float leaderTime = syncTimeType == SyncTimeType.SyncTime ? leaderAnimation[leaderAnimationClip.name].time : 
			leaderAnimation[leaderAnimationClip.name].normalizedTime;
		for(int i = 0; i < followerAnimations.Length; ++i)
		{
			FollowerAnimation anim = followerAnimations[i];
			for(int j = 0; j < anim.animationsToSync.Length; ++j)
			{
				AnimationClip clip = anim.animationsToSync[j];
				// Speed is set to zero so the follower never advances by itself between syncs.
				anim.animationNode[clip.name].normalizedSpeed = 0;
				anim.animationNode[clip.name].speed = 0;
				switch(syncTimeType)
				{
				case SyncTimeType.SyncTime:
					anim.animationNode[clip.name].time = leaderTime;
					break;
				case SyncTimeType.SyncNormalizedTime:
					anim.animationNode[clip.name].normalizedTime = leaderTime;
					break;
				}
				
			}
		}
		
	}
	
	// Use this for initialization
	void Awake () 
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		// The tag lookup happens only when no leader was assigned directly.
		if (leaderAnimation == null && leadAnimationTag != string.Empty)
		{
			GameObject leadObject = CachedUniqueTagObjectMap.GetObject(leadAnimationTag);
			if (leadObject != null)
			{
				leaderAnimation = leadObject.animation;
			}
		}
	}
	
	void Start()
	{
		if (syncOnStart)
		{
			SyncFollowerAnimations();
			for(int i = 0; i < followerAnimations.Length; ++i)
			{
				// Sample applies the synced pose immediately instead of waiting for the next
				// animation update.
				followerAnimations[i].animationNode.Sample();
			}
		}
	}
	
	void LateUpdate()
	{
		if (synceOnUpdate)
		{		
			SyncFollowerAnimations();
		}
	}

}
