/*
 * On the OnKill message, stops the FollowXYZ and FollowRotationXYZ components and cross-fades the
 * rotor to its stop clip. It then detaches from its parent and blends to crashLandingPosition's
 * world position and rotation over crashLandingTime seconds.
 */
using UnityEngine;

public class FinalBossBodyDeath : MonoBehaviour
{
	public Transform crashLandingPosition;

	public float crashLandingTime = 3f;

	public AnimationClip crashLandingAnimation;

	public Animation rotorAnimationNode;

	public AnimationClip rotorStopAnimation;

	private FollowXYZ followPosition;

	private FollowRotationXYZ followRotation;

	private void Awake()
	{
		followPosition = GetComponent<FollowXYZ>();
		followRotation = GetComponent<FollowRotationXYZ>();
	}

	private void OnKill(bool gameOver)
	{
		followPosition.enabled = false;
		followRotation.enabled = false;
		rotorAnimationNode.CrossFade(rotorStopAnimation.name);
		base.transform.parent = null;
		StartCoroutine(BlendPosition.BlendNodeToTargetWorld(base.transform, crashLandingPosition.position, crashLandingPosition.rotation, crashLandingTime));
	}
}
