/*
 * Smooths how a physics-driven object is drawn: the target is offset back along its last
 * fixed-step motion, then lerped to zero as frame time nears the next physics step.
 */
using UnityEngine;

public class InterpolateMovement : MonoBehaviour
{
	public Transform target;
	public Rigidbody rigidbodyNode;
	
	private Vector3 localPositionBlend = Vector3.zero;
	
	void Start()
	{
		if ( target == null )
		{
			target = transform;
		}
	}
	
	void Update()
	{
		target.localPosition = Vector3.Lerp(localPositionBlend, Vector3.zero, (Time.time - Time.fixedTime) / Time.fixedDeltaTime);
	}
	
	void FixedUpdate()
	{
		localPositionBlend = target.worldToLocalMatrix.MultiplyVector(-rigidbodyNode.velocity) * Time.fixedDeltaTime;
	}
}
