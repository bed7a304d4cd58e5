/*
 * Places a callout in front of the followed object, 45 to 55 units along the look-at component's
 * forward direction, nearer when its starting z is low.
 */
using UnityEngine;

public class CalloutPlacement : MonoBehaviour
{
	public bool parentToCamera;
	public LookAtXYZ lookAtComponent;

	private float maxZ=70f;
	private float minZ;

	public Vector3 offsetAfterCorrection = Vector3.zero;
	
	private float placementMin = 45f;
	private float placementMax = 55f;
	
	// Use this for initialization
	void Start ()
	{
		if(!enabled)
		{
			return;
		}
		// t maps z from 0 to 70 onto 0 to 1, clamped, so z = 35 gives a distance of 50.
		float t = Mathf.InverseLerp(minZ, maxZ, transform.position.z);
		
		lookAtComponent.Start();

		if (lookAtComponent.followObject != null)
		{
			if (parentToCamera)
			{
				transform.parent = lookAtComponent.followObject;	
			}
			lookAtComponent.LookAt();

			transform.position = 
				lookAtComponent.followObject.position +
					lookAtComponent.transform.forward * Mathf.Lerp(placementMin, placementMax, t) + offsetAfterCorrection;	
		}
		
	}
}
