/*
 * Copies chosen world Euler angles from a followed transform onto a target transform. The followed
 * object is found once after loading, by tag first and then by name, from searchRoot or the whole
 * scene. Start records the angle difference between the two. LateUpdate then writes the selected
 * axes each frame, adding that difference when useOffset is on. Update repeats the lookup and the
 * copy in edit mode, when executeInEditMode is set.
 */
using UnityEngine;

/// <summary>
/// Takes the rotation of a target object follows it.<br/>
/// Use offset to account for original offset of target from transform.
/// </summary>
[ExecuteInEditMode]
public class FollowRotationXYZ : MonoBehaviour
{
	public bool x = true;
	public bool y = true;
	public bool z = true;
	public Transform target;
	public Transform followObject;
	public string followObjectTag;
	public string followObjectName;
	public Transform searchRoot;
	public bool useOffset;
	public bool executeInEditMode;
	
	/// <summary>
	/// The target's angles minus the followed object's angles, per axis, as captured in Start or
	/// set through Offset.
	/// </summary>
	Vector3 offset;
	
	/// <summary>
	/// Whether or not to execute in game mode. If false, will disable this script on start.<br/>
	/// useful for stopping following on platforms and not others.
	/// </summary>
	public bool executeInGameMode = true;
	
	public Vector3 Offset { get{return offset;} set{offset = value;} }
	
	public void FollowX(bool follow) {x = follow;}
	public void FollowY(bool follow) {y = follow;}
	public void FollowZ(bool follow) {z = follow;}
	public void Follow(bool followX, bool followY, bool followZ) {x = followX; y = followY; z = followZ;}
	
	void Awake()
	{
		// OnPostLoad is called through InitialisationController, and the registration is removed
		// in OnDestroy so no call reaches a destroyed component.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		if (target == null) {
			target = transform;
		}
		
		// The tag lookup comes first; the name lookup below runs only if it found nothing.
		if (followObjectTag != string.Empty && followObject == null) {
			try {
				GameObject followGameObject = CachedUniqueTagObjectMap.GetObject(followObjectTag);
				if (followGameObject != null) {
					followObject = followGameObject.transform;
				}
			}
			catch (UnityException e) {
				Debug.LogError(gameObject.name+" "+GetType().Name+".Start(): followObjectTag "+followObjectTag+" does not exist.");
			}
		}
			
		if (followObjectName != string.Empty && followObject == null) {
			if (searchRoot != null) {
				// With a searchRoot, only its descendants are searched, so a same-named object
				// elsewhere is not picked.
				followObject = searchRoot.FindChildRecursive(followObjectName);
			}
			else {
				GameObject go = GameObject.Find(followObjectName);
				if (go != null) {
					followObject = go.transform;
				}
			}
		}
		
		if (followObject != null && followObject.gameObject.tag != followObjectTag && followObject.name != followObjectName) {
		}		
	}
	
	void Start()
	{
		if (followObject == null || target == null) {
			return;
		}
		
		// For example, a target yaw of 30 and a followed yaw of 10 give an offset of 20, so a
		// later followed yaw of 50 becomes 70.
		offset = target.rotation.eulerAngles - followObject.rotation.eulerAngles;
		
		// The offset is captured before the component disables itself, so Offset stays readable.
		if (!executeInGameMode && Application.isPlaying) {
			// Only want to do this once.
			enabled = false;
		}
	}
	
	void LateUpdate()
	{	
		if (followObject == null || target == null) {
			return;
		}
		
		// In edit mode with executeInEditMode on, Update has already written the same rotation
		// before this runs.
		if (!executeInEditMode && !Application.isPlaying) {
			return;
		}
		
		// Starting from the target's own angles keeps the value of every axis whose flag is off.
		Vector3 angles = target.rotation.eulerAngles;
		if (x) {
			float newAngle = followObject.rotation.eulerAngles.x;
			if (useOffset) {
				// The sum may pass 360, e.g. 350 + 20 = 370, which gives the same rotation as 10.
				newAngle += offset.x;
			}
			angles.x = newAngle;
		}
		if (y) {
			float newAngle = followObject.rotation.eulerAngles.y;
			if (useOffset) {
				newAngle += offset.y;
			}
			angles.y = newAngle;
		}
		if (z) {
			float newAngle = followObject.rotation.eulerAngles.z;
			if (useOffset) {
				newAngle += offset.z;
			}
			angles.z = newAngle;
		}
	
			
			// Writing eulerAngles builds a fresh world rotation, replacing the target's previous
			// rotation completely.
			Quaternion rot = Quaternion.identity;
			rot.eulerAngles = angles;
			target.rotation = rot;
		
	}
	
	void Update()
	{
		// In edit mode, OnPostLoad is not relied on; missing references are looked up again on
		// every frame until they are found.
		if (executeInEditMode && !Application.isPlaying) {
			if (target == null) {
				target = transform;
			}
			
			if (followObjectTag != string.Empty && followObject == null) {
				try {
					GameObject followGameObject = CachedUniqueTagObjectMap.GetObject(followObjectTag);
					if (followGameObject != null) {
						followObject = followGameObject.transform;
					}
				}
				catch (UnityException e) {
					Debug.LogError(GetType().Name+".Update(): followObjectTag "+followObjectTag+" does not exist.");
				}
			}
			
			if (followObjectName != string.Empty && followObject == null) {
				if (searchRoot != null) {
					followObject = searchRoot.FindChildRecursive(followObjectName);
				}
				else {
					GameObject go = GameObject.Find(followObjectName);
					if (go != null) {
						followObject = go.transform;
					}
				}
			}
			
			if (followObject == null) {
				return;
			}	
			
			Vector3 angles = target.rotation.eulerAngles;
			if (x) {
				float newAngle = followObject.rotation.eulerAngles.x;
				if (useOffset) {
					newAngle += offset.x;
				}
				angles.x = newAngle;
			}
			if (y) {
				float newAngle = followObject.rotation.eulerAngles.y;
				if (useOffset) {
					newAngle += offset.y;
				}
				angles.y = newAngle;
			}
			if (z) {
				float newAngle = followObject.rotation.eulerAngles.z;
				if (useOffset) {
					newAngle += offset.z;
				}
				angles.z = newAngle;
			}
				
			Quaternion rot = Quaternion.identity;
			rot.eulerAngles = angles;
			target.rotation = rot;
		}
	}
}
