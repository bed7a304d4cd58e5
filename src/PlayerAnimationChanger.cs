/*
 * A trigger or collision volume that passes itself upward as OnChangePlayerAnimations.
 * PlayerAnimation then loads this object's clip set and may force a change of animation.
 */
using UnityEngine;

public class PlayerAnimationChanger : MonoBehaviour 
{
	public PlayerAnimationSet playerAnimations;

	public bool forceChangeAny = true;
	public bool retainIdleTime = true;
	public PlayerAnimation.PlayerAnimationType forceImediateChange = PlayerAnimation.PlayerAnimationType.None;
	public bool changeToForceImediateChangeAnimation = false;
	
	void Awake()
	{
		// Falls back to a PlayerAnimationSet on the same GameObject.
		if(playerAnimations == null)
		{
			playerAnimations = GetComponent<PlayerAnimationSet>();		
		}
	}

	void OnTriggerEnter(Collider otherCollider)
	{
		if(enabled)
		{
			otherCollider.gameObject.SendMessageUpwards("OnChangePlayerAnimations", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(enabled)
		{
			collision.gameObject.SendMessageUpwards("OnChangePlayerAnimations", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
