/*
 * Scrolls tank tread animations at a speed taken from a rigidbody's forward velocity and yaw rate.
 * Awake finds the body by name under searchTransform and falls back to this object's Animation.
 * OnSpawn and OnKill switch the FixedUpdate on and off.
 */
using UnityEngine;

public class TankTracks : MonoBehaviour 
{
	public Transform searchTransform;
	public string tracksObjectName = "CharlieRigidbody";
	public AnimationClip tracksAnimation;
	public Animation[] animationNodes; // store all tread animation nodes
	
	public float animationSpeedFactor = 0.2f;
	public float animationRotateFactor = 1.0f;	
	
	private Transform tracksBody;
	
	public Transform enabledHack;

	void Awake () 
	{
		if (searchTransform == null)
		{
			searchTransform = transform;
		}
		// FixedUpdate relies on this search finding the named child.
		tracksBody = searchTransform.FindChildRecursive(tracksObjectName);
		if (animationNodes == null || animationNodes.Length == 0)
		{
			animationNodes = new Animation[]{animation};
		}
	}
	

	
	void OnSpawn()
	{
		enabled = true;
	}
	
	void OnKill(bool gameOver)
	{		
		for(int i = 0; i < animationNodes.Length; ++i)
		{
			if (animationNodes[i] != null)
			{
				// The treads are zeroed here because disabling stops FixedUpdate from updating
				// them.
				animationNodes[i][tracksAnimation.name].speed = 0;
			}
		}
		
		enabled = false;
	}
	
	void FixedUpdate () 
	{		
		if (enabledHack != null)
		{
			// While enabledHack's local x is below 0.5, the tread speeds keep their last values.
			if (enabledHack.localPosition.x < 0.5f)
			{
				return;
			}
		}
			
		float animSpeed = 0;
		if (tracksBody.rigidbody != null)
		{
			// For example, a forward speed of 10 with factor 0.2 plus a yaw rate of 1 with factor
			// 1 gives 3. Driving backwards gives a negative speed.
			animSpeed = Vector3.Dot(tracksBody.rigidbody.velocity, tracksBody.forward) * animationSpeedFactor + 
			tracksBody.rigidbody.angularVelocity.y * animationRotateFactor;
		}
		
		for(int i = 0; i < animationNodes.Length; ++i)
		{
			Animation tankAnimation = animationNodes[i];
			if (tankAnimation != null)
			{
				tankAnimation[tracksAnimation.name].speed = animSpeed;
			}
		}
	}
}
