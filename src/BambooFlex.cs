/*
 * Plays a bend animation when the player hits or presses against this object fast enough, and a
 * release animation after the player slows down or leaves. flexing records the bent state.
 * StopFlex is scheduled to run after the bend clip's length, and a new high-speed contact cancels
 * it.
 */
using UnityEngine;

public class BambooFlex : MonoBehaviour
{
	public Animation animationNode;
	public AnimationClip collisionEnterAnimation;
	public AnimationClip CollisionExitAnimation;
	bool flexing = false;
	public float flexThreshold = 1;

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag != "Player")
			return;
		if (!flexing)
		{
			if (collision.gameObject.rigidbody.velocity.magnitude >= flexThreshold)
			{
        animationNode.CrossFade(collisionEnterAnimation.name);
				flexing = true;
				CancelInvoke("StopFlex");
			}
		}
	}

  void OnCollisionStay(Collision collision)
  {
		if (collision.gameObject.tag != "Player")
			return;
    if (!flexing)
    {
			if(collision.gameObject.rigidbody.velocity.magnitude > flexThreshold)
      {
        animationNode.CrossFade(collisionEnterAnimation.name);
        flexing = true;
        CancelInvoke("StopFlex");
      }
    }
    else
      {
      // IsInvoking keeps only one StopFlex queued, so the delay is not restarted on every physics
      // step.
      if(collision.gameObject.rigidbody.velocity.magnitude < flexThreshold && !IsInvoking("StopFlex"))
        Invoke("StopFlex", collisionEnterAnimation.length);
      }
  }

  void OnCollisionExit(Collision collision)
  {
    if (collision.gameObject.tag != "Player" || !flexing || IsInvoking("StopFlex"))
      return;
    Invoke("StopFlex", collisionEnterAnimation.length);
  }

  void StopFlex()
  {
    flexing = false;
    animationNode.CrossFade(CollisionExitAnimation.name);
  }
}
