/*
 * Each LateUpdate, after Update rotations, forces the object's up axis to upVector.
 */
using UnityEngine;

public class FixedUpVector : MonoBehaviour
{
	public Vector3 upVector = Vector3.up;

	private void LateUpdate()
	{
		base.transform.up = upVector;
	}
}
