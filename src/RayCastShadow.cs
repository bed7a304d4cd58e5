/*
 * Places a shadow object on the surface below a named bone each frame by sphere-casting straight
 * down from it, facing the object along the hit normal and hiding its renderer when nothing is hit
 * within range.
 */
using UnityEngine;

public class RayCastShadow : MonoBehaviour {

	public float distanceAboveGround = 0.1f;
	public string shadowRayOriginNodeName = "Hip";
	GameObject rayOriginNode;
	public LayerMask shadowHitLayers;
	public float maxDistance = 10;

	public Renderer shadowRenderer;

	Ray ray;

	void Awake(){
		ray = new Ray(Vector3.zero, Vector3.down);
		// The parent must have a descendant with this name, found once here.
		rayOriginNode = transform.parent.FindChildRecursive(shadowRayOriginNodeName).gameObject;
	}

	// Update is called once per frame
	void Update () {
		if(rayOriginNode == null){
			// if the ray origin node was destroyed for some reason, return
			return;
		}

		ray.origin = rayOriginNode.transform.position;

		RaycastHit hit;
		bool hitSomething = Physics.SphereCast(ray, 0.1f, out hit, maxDistance, shadowHitLayers);
		if(shadowRenderer != null)
			shadowRenderer.enabled = hitSomething;

		// Lifted by distanceAboveGround along the surface normal, then turned to face along it.
		transform.position = hit.point + hit.normal * distanceAboveGround;
		transform.LookAt(transform.position + hit.normal);
	}
}
