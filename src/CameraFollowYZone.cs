/*
 * Switches the follower's vertical tracking on when any collider enters this trigger and off when
 * one leaves. With followTillEndOfJump, leaving while the hero cannot jump only sets a flag, and
 * Update switches tracking off once the hero can jump again. Awake looks up both objects by tag,
 * so they must already be registered.
 */
using UnityEngine;

public class CameraFollowYZone : MonoBehaviour
{
	public string followerObjectTag;
	public bool followTillEndOfJump = true;
	public string heroTag;

	private FollowXYZ follower ;
	private PlayerMovement heroMovement;
	private GameObject hero;
	private bool delayedEndFollow;

	void Awake()
	{
		hero = CachedUniqueTagObjectMap.GetObject (heroTag);
		heroMovement = hero.GetComponent<PlayerMovement>();
		follower   = CachedUniqueTagObjectMap.GetObject(followerObjectTag).GetComponent<FollowXYZ> ();
		delayedEndFollow = false;
	}

	void Update()
	{
		if (delayedEndFollow)
		{
			if(heroMovement.CanJump())
			{
				delayedEndFollow = false;
				follower.FollowY(false);
			}
		}
	}

	void OnTriggerEnter (Collider otherCollider)
	{
		follower.FollowY (true);
		delayedEndFollow = false;
	}

	void OnTriggerExit(Collider otherCollider)
	{
		if (!followTillEndOfJump || heroMovement.CanJump())
		{
			delayedEndFollow = false;
			follower.FollowY (false);		
		}
		else
		{
			delayedEndFollow = true;
		}
	}
}
