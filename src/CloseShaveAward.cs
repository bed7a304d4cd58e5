/*
 * Spawns a pooled close-shave award at this object's position plus messageOffset when a collider
 * whose parent is on a danger bullet layer enters while the cover controller ignores collisions.
 */
using UnityEngine;

public class CloseShaveAward : MonoBehaviour 
{
	public GameObject closeShaveAward;
	public LayerMask dangerBulletLayer = 0;
	public float closeShaveTimeThreshold = 0.3f;
	public Vector3 messageOffset = Vector3.zero;
	
	PlayerCoverController coverController;
	void Awake () 
	{
		coverController = GetComponent<PlayerCoverController>();
	}
	
	void OnTriggerEnter(Collider otherCollider)
	{
		// The parent's layer is checked, not the collider's, and IgnoreCollisionTime must be under
		// the threshold, e.g. 0.2 passes at the default 0.3.
		if (otherCollider.gameObject.transform.parent != null
		    && LayerMaskUtility.Contains(dangerBulletLayer, otherCollider.gameObject.transform.parent.gameObject.layer)
		    && coverController.IgnoreCollision && coverController.IgnoreCollisionTime < closeShaveTimeThreshold)
		{
			ObjectPoolManager.InstantiatePooled(closeShaveAward, transform.position + messageOffset, Quaternion.identity);
		}
	}
}
