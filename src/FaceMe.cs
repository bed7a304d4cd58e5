/*
 * In edit mode only, turns the object to face directly away from target on each editor update and
 * records its distance. Ticking setNow moves it once to setDistance along that line.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FaceMe : MonoBehaviour
{
	public Transform target;

	public bool setNow;

	public float distance = 50f;

	public float setDistance = 50f;

	private void Update()
	{
		if (!Application.isPlaying && target != null)
		{
			FaceTarget(setNow);
			setNow = false;
		}
	}

	public void FaceTarget(bool setDistanceNow)
	{
		Vector3 awayFromTarget = base.transform.position - target.position;
		// Within 0.1 units of the target, the direction is left unchanged.
		if (awayFromTarget.magnitude > 0.1f)
		{
			base.transform.LookAt(base.transform.position + awayFromTarget);
			if (setDistanceNow)
			{
				setDistanceNow = false;
				base.transform.position = target.position + awayFromTarget.normalized * setDistance;
			}
			distance = Vector3.Distance(base.transform.position, target.position);
		}
	}
}
