/*
 * Pushes the boulder along x at boulderSpeed while a marker transform sits past x = 0.5. It stops
 * when the boulder enters a trigger on the CharlieTrigger layer, which moves the marker back to
 * zero.
 */
using UnityEngine;

public class BoulderRoll : MonoBehaviour 
{
	//below sets everything in motion
	public bool rolling = false;
	public Transform BoulderActivatorHack;
	
	public float boulderSpeed = 5.0f;

	private void Update()
	{
		// rolling is recomputed from the marker every frame, so setting it elsewhere has no
		// lasting effect.
		rolling = BoulderActivatorHack.localPosition.x > 0.5f;
		
		if (rolling && !rigidbody.isKinematic)
		{
			if (!audio.isPlaying)
				audio.Play();
			
			Vector3 velocity = rigidbody.velocity;
			velocity.x = boulderSpeed;
			rigidbody.velocity = velocity;
		}
	}
	
	
	private void OnTriggerEnter(Collider otherCollider)
	{
		if (otherCollider.gameObject.layer == LayerMask.NameToLayer("CharlieTrigger"))
		{
			rolling = false;
			BoulderActivatorHack.localPosition = Vector3.zero;
			audio.Stop();
		}
	}
}
