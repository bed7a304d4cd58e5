/*
 * One inspector entry that describes a prefab for InitialisationController to spawn. It records
 * whether the object is looked up by unique tag, persisted across loads and created automatically,
 * and Instance lazily resolves an existing object through CachedUniqueTagObjectMap.
 */
using UnityEngine;

/// <summary>
/// Initialisation parameters.
/// </summary>
[ExecuteInEditMode]
public class InitialisationParameters : MonoBehaviour {
	// instance of pretab that's created on awake when prefab is required and created
	public GameObject instance;
	
	/// <summary>
	/// get the prefab instance
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public GameObject Instance { 
		get { 
			if( instance == null ) {						// if the instance doesn't exist
				if(uniquelyTagged) {						// and is uniquely tagged, then try and get it from the cached object map
					// The lookup uses the prefab's tag, so the prefab must carry the same unique
					// tag that the spawned object will have.
					instance = CachedUniqueTagObjectMap.GetObject(prefab.tag);
				}
			}
			return instance;								
		}
		set {
			instance = value;
		}
	}
	
	void Update () {
		// Runs in the editor through ExecuteInEditMode and renames this object after its prefab,
		// giving InitialiseParameters_ followed by the prefab's name.
		if(!Application.isPlaying) {
			if( prefab != null ) {
				gameObject.name = "InitialiseParameters_" + prefab.name;
			}
		}
	}
	
	
	/// <summary>
	/// The prefab to be used in the init phase.
	/// </summary>
	public GameObject prefab;
	
	/// <summary>
	/// Instance is uniquely tagged so use the cached instances
	/// </summary>
	public bool uniquelyTagged = true;
	
	/// <summary>
	/// The don't destroy on load - uses DontDestoryOnLoad();
	/// </summary>
	public bool dontDestroyOnLoad = true;
	
	/// <summary>
	/// init if this is set, instantiate this instance to begin with
	/// </summary>
	public bool activated = true;
	
	/// <summary>
	/// Instatiate this prefab - regardless of it' activated flag.
	/// </summary>
	public void Instantiate() {
		// instantiate by building scene object, or building the prefab if in edit mode (only use case supported for now)
		instance = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
	}
}
