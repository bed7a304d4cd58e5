/*
 * Temporarily makes FollowXYZs track the given objects, then blends the transform back to its
 * parent's local origin. Each start cancels a pending end, so repeated calls extend the focus.
 */
using UnityEngine;


public class TempFocus : MonoBehaviour 
{
	
	private Transform originalParent;
	
	private float blendTime;
	
	private FollowXYZs follow;
	
	void Awake()
	{
		follow = GetComponent<FollowXYZs>();
	}
	
	void Start()
	{
		follow.enabled = false;
	}
	public void StartTempFocus(float totalTime, float blendTime, params GameObject[] focusOn)
	{
		CancelInvoke("FocusOff");
		this.blendTime = blendTime;
		if (originalParent == null)
		{
			originalParent = transform.parent;
		}
		
		follow.enabled = true;
		follow.followObjects = focusOn; 
		// The offset keeps 85% of the current z distance to the targets.
		follow.Offset = new Vector3(0, 0, (transform.position.z - follow.GetAveragePosition().z) * 0.85f);
		
		// For example, a totalTime of 5 s with a 1 s blend stops following at 3 s, and the blend
		// back then takes 1 s.
		Invoke("FocusOff", totalTime - blendTime * 2);
	}
	
	private void FocusOff()
	{
		follow.enabled = false;
		StartCoroutine(BlendPosition.BlendNodeToTargetLocal(transform, Vector3.zero, Quaternion.identity, blendTime));
	}
}
