/*
 * Turns target (this transform by default) so its forward runs along the line from followObject to
 * target, or the opposite way when reversed. Per-axis flags keep the target's current Euler angle
 * on unchecked axes. lookAtOn picks which Unity callbacks call LookAt, and LookAtWhenVisible lets
 * visibility callbacks enable and disable the component. followObject can come from a tag after
 * load through InitialisationController and CachedUniqueTagObjectMap, or in Start through
 * FindGameObjectWithTag when intialiseOnStart is set.
 */
using UnityEngine;
public class LookAtXYZ : MonoBehaviour
{
	public Transform target;
	public Transform followObject;
	public string followObjectTag;
	public bool reverse = false;
	public bool intialiseOnStart = false;
	public bool x = true, y = true, z = true;
	public LookAtOn lookAtOn = LookAtOn.Update;
	public bool LookAtWhenVisible = true;

	public enum LookAtOn
	{
		Start,
		Update,
		LateUpdate,
		StartUpdate,
		EnableUpdate,
	}

	void Awake()
	{
		// Paired with the unregister in OnDestroy, so the post-load callback is removed together
		// with the component.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		if(target == null)
			target = transform;
		
		// An empty tag skips the lookup and keeps whatever followObject was assigned in the
		// inspector.
		if(followObjectTag != string.Empty)
		{
			try
			{
				GameObject followGameObject = CachedUniqueTagObjectMap.GetObject(followObjectTag);
				if(followGameObject != null)
					followObject = followGameObject.transform;
				else
					Debug.LogError(GetType().Name + ".Awake(): " + "followObjectTag " + followObjectTag + " does not exist.");
			}
			catch (UnityException)
			{
				Debug.LogError(GetType().Name + ".Awake(): " + "followObjectTag " + followObjectTag + " does not exist.");
			}
		}

		//assert that the first found object is the same notion of 'unique' as ours
		if(followObject != null && followObject.gameObject.tag != followObjectTag)
		{
			Debug.LogWarning(GetType().Name + ".Awake(): " + "followObjectTag: " + followObjectTag + " followObject.tag " + followObject.gameObject.tag + " do not match.");
		}
	}


	public void OnEnable()
	{
		if(lookAtOn == LookAtOn.EnableUpdate)
			LookAt();
	}

	public void Start()
	{
		if(intialiseOnStart)
		{
			if(target == null)
				target = transform;
			
			if(followObjectTag != string.Empty)
			{
				try
				{
					GameObject followGameObject = GameObject.FindGameObjectWithTag(followObjectTag);
					if(followGameObject != null)
						followObject = followGameObject.transform;
					else
						Debug.LogError(GetType().Name + ".Awake(): " + "followObjectTag " + followObjectTag + " does not exist.");
				}
				catch (UnityException)
				{
					Debug.LogError(GetType().Name + ".Awake(): " + "followObjectTag " + followObjectTag + " does not exist.");
				}
			}
			
			//assert that the first found object is the same notion of 'unique' as ours
			if(followObject != null && followObject.gameObject.tag != followObjectTag)
			{
				Debug.LogWarning(GetType().Name + ".Awake(): " + "followObjectTag: " + followObjectTag + " followObject.tag " + followObject.gameObject.tag + " do not match.");
			}
		}

		// When gated on visibility, the component starts disabled and OnBecameVisible enables it
		// again, so per-frame looking runs only while a renderer on this GameObject is seen.
		if(LookAtWhenVisible)
			this.enabled = false;

		// A direct call, so it runs even if the component was just disabled above.
		if(lookAtOn == LookAtOn.Start || lookAtOn == LookAtOn.StartUpdate)	
			LookAt();
	}

	void OnBecameInvisible() {
		if(LookAtWhenVisible)
			this.enabled = false;
	}
	
	void OnBecameVisible() {
		if(LookAtWhenVisible)
			this.enabled = true;
	}

	public void LookAt()
	{	
		if(target == null || followObject == null)
			return;
		
		// v points from followObject to target, so LookRotation aims target's forward away from
		// the follower. With reverse it aims toward the follower.
		Vector3 v =  !reverse ? target.position - followObject.position :  followObject.position - target.position;

		// Equal positions give a zero vector, which has no direction to look along, so the
		// rotation is left as it is.
		if(v.magnitude == 0.0F)
			return;
		
		Quaternion lookAtRotation = Quaternion.LookRotation(v);

		Vector3 qEuler = lookAtRotation.eulerAngles;

	    // Unchecked axes keep the target's current angle. For example, y false keeps its yaw while
	    // x and z follow the look rotation.
	    if(x == false)
        {
            qEuler.x = target.rotation.eulerAngles.x;
		}
        if(y == false)
        {
            qEuler.y = target.rotation.eulerAngles.y;
        }
        if(z == false)
        {
            qEuler.z = target.rotation.eulerAngles.z;
        }
        lookAtRotation.eulerAngles = qEuler;
		
		target.rotation = lookAtRotation;
	}
	
	/// <summary>
	/// EnableUpdate also looks every frame here, on top of the single call in OnEnable.
	/// </summary>
	void Update()
	{
		if(lookAtOn == LookAtOn.Update || lookAtOn == LookAtOn.StartUpdate || lookAtOn == LookAtOn.EnableUpdate)	
			LookAt();
	}
	
	void LateUpdate()
	{
		if(lookAtOn == LookAtOn.LateUpdate)
			LookAt();
	}
}
