/*
 * Moves a target transform so that each enabled axis tracks the average position of a set of
 * GameObjects. It can keep the starting offset, clamp the result to a box around the target's
 * parent, and ease only part of the way each step. OnPostLoad fills the follow list from a tag
 * when the list is empty. Start records the offset. After that, whichever of Update, FixedUpdate
 * or LateUpdate matches followWhen calls Follow during play. In the editor, Update can look up the
 * list again and follow on every editor update. ResetPosition snaps the target in one step.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowXYZs : MonoBehaviour 
{
	public Transform target;
	public GameObject[] followObjects;
	public string followObjectTag;
	public string followObjectName;
	public bool smoothFollow = false;
	public float smoothingWeight = 0;
	
	/// <summary>
	/// Set in Start to the target position minus the average position, so the first Follow leaves
	/// the target where it was. It is added on each followed axis only while useOffset is true.
	/// </summary>
	private Vector3 offset;
	public bool x = true;
	public bool y = true;
	public bool z = true;
	public bool useOffset = true;
	public bool executeInEditMode;
	public bool executeInGameMode = true;
	
	/// <summary>
	/// Only the callback named here calls Follow during play; the other two return early. The
	/// edit-mode path in Update ignores this setting.
	/// </summary>
	public FollowWhen followWhen = FollowWhen.FixedUpdate;
	
	/// <summary>
	/// Bounds are offsets from the parent's position, or from the world origin if there is no
	/// parent. For example, with the parent at x 10, min.x -2 and max.x 2, x is clamped to 8..12.
	/// The zero defaults pin every axis to the parent position when clamping is on.
	/// </summary>
	public bool useMinMax = false;
	public Vector3 minVector = Vector3.zero;
	public Vector3 maxVector = Vector3.zero;
	
	public bool debugFollowXYZ = false;
	
	public enum FollowWhen
	{
		Update = 0,
		FixedUpdate = 1,
		LateUpdate = 2
	}
	
	public Vector3 Offset
	{
		set
		{
			offset = value;	
		}
		get
		{
			return offset;
		}
	}
	
	/// <summary>
	/// Overrides the axis flags and turns smoothing off for one Follow call, so the chosen axes
	/// snap fully. It then restores the previous settings. It skips the followWhen and play-mode
	/// checks.
	/// </summary>
	public void ResetPosition(bool setx, bool sety, bool setz)
	{
		bool sFollow = smoothFollow;
		bool fx = x;
		bool fy = y;
		bool fz = z;
		
		x = setx;
		y = sety;
		z = setz;
		smoothFollow = false;
		Follow();
		smoothFollow = sFollow;
		x = fx;
		y = fy;
		z = fz;
	}
	
	public void UseOffset(bool useOffset)
	{
		this.useOffset = useOffset;	
	}
	
	public void SmoothFollowWeight(float followWeight)
	{
		smoothingWeight = followWeight;	
	}
	
	public void SmoothFollow(bool follow)
	{
		smoothFollow = follow;
	}
	
	public void FollowX(bool follow)
	{
		x = follow;
	}
	
	public void FollowY(bool follow)
	{
		y = follow;
	}
	
	public void FollowZ(bool follow)
	{
		z = follow;
	}
	
	public void Follow(bool followX, bool followY, bool followZ)
	{
		x = followX;
		y = followY;
		z = followZ;
	}
	
	void Awake()
	{
		// OnPostLoad runs through this registration instead of directly in Awake. OnDestroy
		// removes the callback so it is not invoked on a destroyed component.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		if(target == null)
		{
			target = transform;	
		}
		
		// A lookup happens only when a tag is given and no objects were assigned.
		// FindGameObjectsWithTag throws UnityException for a tag that is not defined, and that
		// case is logged instead of rethrown.
		if(followObjectTag != string.Empty && (followObjects == null || followObjects.Length == 0))
		{
			try
			{
				followObjects = GameObject.FindGameObjectsWithTag(followObjectTag);
			}
			catch(UnityException)
			{
				Debug.LogError(GetType().Name + ".Awake(): followObjectTag " + followObjectTag + " does not exist.");
			}
		}
		
		// Debug check: warns about any object whose tag and name both differ from the configured
		// ones.
		if(debugFollowXYZ && followObjects != null)
		{
			for(int i = 0; i<followObjects.Length; i++)
			{
				GameObject obj = followObjects[i];
				if(obj.gameObject.tag != followObjectTag && obj.name != followObjectName)
				{
					Debug.LogWarning(GetType().Name + ".Awake(): followObjectTag or followObjectName do not match " + obj.name + ".");
				}
			}
		}		
	}
	
	void Start()
	{
		if(!executeInGameMode && Application.isPlaying)
		{
			enabled = false;
		}
		
		if(followObjects != null && followObjects.Length != 0)
		{
			// Dereferences target, so target must already be set by the inspector or by
			// OnPostLoad.
			offset = target.position - GetAveragePosition();
			// Keeps the weight in 0..1 so smoothing interpolates toward the goal and never
			// overshoots it.
			smoothingWeight = Mathf.Clamp(smoothingWeight, 0, 1);
			// Runs the Update path once right away. It moves the target only when that method's
			// own mode checks allow it.
			Update();
		}
	}
	
	public Vector3 GetAveragePosition()
	{
		// Entries that are null are skipped. With no live entries the result is zero. For example,
		// (0,0,0) and (4,2,0) average to (2,1,0).
		if(followObjects == null || followObjects.Length == 0)
		{
			return Vector3.zero;	
		}
		
		Vector3 averagePosition = Vector3.zero;
		int count = 0;
		for(int i = 0; i<followObjects.Length; i++)
		{
			GameObject obj = followObjects[i];
			if(obj != null)
			{
				averagePosition += obj.transform.position;
				count++;
			}
		}
		
		if(count > 0)
		{
			averagePosition /= (float)count;
		}
		
		return averagePosition;
	}
	
	void FixedUpdate()
	{
		if(followWhen != FollowWhen.FixedUpdate)
		{
			return;
		}
		
		if(!executeInGameMode || !Application.isPlaying)
		{
			return;
		}
		
		Follow();
	}
	
	void Follow()
	{
		if(followObjects == null || followObjects.Length == 0)
		{
			return;
		}
		
		// Starts from the current position, so axes that are not followed keep their value.
		Vector3 newPosition = target.position;
		Vector3 averagePosition = GetAveragePosition();
		if(x)
		{
			float xPos = averagePosition.x;
			
			if(useOffset == true)
			{
				xPos += offset.x;
			}
			newPosition.x = xPos;
		}
		
		if(y)
		{	
			float yPos = averagePosition.y;
			
			if(useOffset == true)
			{
				yPos += offset.y;
			}
			newPosition.y = yPos;
		}
		
		if(z)
		{
			float zPos = averagePosition.z;
			
			if(useOffset == true)
			{
				zPos += offset.z;
			}
			newPosition.z = zPos;
		}
		
		if(useMinMax)
		{
			Vector3 parentPos = Vector3.zero;
			
			if(target.parent != null)
			{
				parentPos = target.parent.position;	
			}
			
			newPosition.x = Mathf.Clamp(newPosition.x, parentPos.x + minVector.x, parentPos.x + maxVector.x);
			newPosition.y = Mathf.Clamp(newPosition.y, parentPos.y + minVector.y, parentPos.y + maxVector.y);
			newPosition.z = Mathf.Clamp(newPosition.z, parentPos.z + minVector.z, parentPos.z + maxVector.z);
		}
		
		// Moves only a fraction of the way, applied after clamping. With weight 0.25, current x 0
		// and goal x 8, x becomes 2. A weight of 0 never moves the target, and 1 snaps it.
		if(smoothFollow)
		{
			newPosition = target.position + ((newPosition - target.position) * smoothingWeight);	
		}
		
		target.position = newPosition;
	}
	
	void Update()
	{
		// In the editor outside play, this branch resolves the target and list, then falls through
		// to Follow on every editor update.
		if(executeInEditMode && !Application.isPlaying)
		{
			if(target == null)
			{
				target = transform;	
			}
			
			if(followObjectTag != string.Empty && (followObjects == null || followObjects.Length == 0))
			{
				try
				{
					followObjects = GameObject.FindGameObjectsWithTag(followObjectTag);
				}
				catch(UnityException)
				{
					Debug.LogError(GetType().Name + ".Update(): followObjectTag " + followObjectTag + " does not exist.");
				}
			}
		}
		else if(!executeInGameMode || !Application.isPlaying || followWhen != FollowWhen.Update)
		{
			return;
		}
		
		if(!executeInEditMode)
		{
			if(!Application.isPlaying)
			{
				return;
			}
		}
		
		Follow();
	}
	
	void LateUpdate()
	{
		if(!executeInGameMode || !Application.isPlaying || followWhen != FollowWhen.LateUpdate)
		{
			return;
		}
		
		Follow();
	}
}
