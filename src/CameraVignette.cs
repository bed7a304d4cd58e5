/*
 * Scales this object so that it spans the camera's view at its own depth. It uses the
 * UICamera-tagged camera if one is found and falls back to the main camera otherwise. It runs
 * every LateUpdate, in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraVignette : MonoBehaviour
{
	public Camera vignetteCamera;
	public string vignetteCameraTag = Constants.Tags.UICamera;
	public Vector2 vignetteSize = Vector2.one;
	
	Vector2 vignetteSizeHalfInverse;
	
	void SetValues()
	{
		if (vignetteCamera == null) {
			InitialiseCamera();
		}
		
		Camera cameraToUse = vignetteCamera;
		if (cameraToUse == null) {
			cameraToUse = Camera.main;
		}
		
		if (cameraToUse != null && enabled) {
			
			// The object's viewport depth is reused below, so the edge points lie at the same
			// distance from the camera as the object.
			Vector3 currentVignettePosInCamSpace = cameraToUse.WorldToViewportPoint(transform.position);			
			// Left-middle and bottom-middle of the view; their distances from the object give half
			// the visible width and height when the object is centred.
			Vector3 vignetteXEdgePos = cameraToUse.ViewportToWorldPoint(new Vector3(0.0f, 0.5f, currentVignettePosInCamSpace.z));
			Vector3 vignetteYEdgePos = cameraToUse.ViewportToWorldPoint(new Vector3(0.5f, 0.0f, currentVignettePosInCamSpace.z));
			
			float xSize = Vector3.Distance(transform.position, vignetteXEdgePos);
			float ySize = Vector3.Distance(transform.position, vignetteYEdgePos);
			
			Vector3 endScale = Vector3.one;
			// The vertical distance sets the z scale and the horizontal distance sets the x scale,
			// each divided by half of vignetteSize: with vignetteSize (2,2), a 3-unit distance
			// gives a scale of 3.
			endScale.z = ySize * vignetteSizeHalfInverse.y;
			endScale.x = xSize * vignetteSizeHalfInverse.x;
			
			transform.localScale = endScale;
		}
	}
	
	void SetInverse()
	{
		// Stores reciprocals of half the size, e.g. (4,2) becomes (0.5,1), so that SetValues
		// multiplies instead of divides.
		vignetteSizeHalfInverse = vignetteSize * 0.5f;
		vignetteSizeHalfInverse.x = 1.0f / vignetteSizeHalfInverse.x;
		vignetteSizeHalfInverse.y = 1.0f / vignetteSizeHalfInverse.y;
	}

	void InitialiseCamera()
	{

		if (vignetteCamera == null && vignetteCameraTag != string.Empty) {
			GameObject go = CachedUniqueTagObjectMap.GetObject(vignetteCameraTag);
			if (go != null) {
				vignetteCamera = go.camera;
			}
		}
	}
	
	void Awake()
	{
		SetInverse();
		SetValues();
	}
	
	void LateUpdate()
	{
		// In the editor, the reciprocals are refreshed every frame so that inspector edits to
		// vignetteSize appear at once.
		if (Application.isEditor) {
			SetInverse();
		}
		
		SetValues();
	}
}
