/*
 * A persistent object whose disabled children are destroyed each time InitialisationController
 * announces that loading has finished. The most recent instance to run Awake is exposed through a
 * static accessor.
 */
using UnityEngine;

/// <summary>
/// Dynamic bin.  Purges any disabled children after load.
/// </summary>
public class DynamicBin : MonoBehaviour {
	
	private static DynamicBin dynamicBinInstance = null;
	
	// can be used if we factorise GetInstance() into a static class of it's own to prevent dynamically
	// instantiating things onafter load, currently unused.
	public static DynamicBin GetInstance() {
		return dynamicBinInstance;
	}
	
	// can be used if we factorise GetInstance() into a static class of it's own to prevent dynamically
	// instantiating things onafter load, currently unused.
	public static bool InstanceExists() {
		return dynamicBinInstance != null;
	}
	
	// Use this for initialization
	void Awake ()
	{
		dynamicBinInstance = this;
		DontDestroyOnLoad(gameObject);
		// Registering during Awake means that a bin created after post-load has already run,
		// outside a spawn scene, is purged at once.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy() {
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad() {
		PurgeDisabledChildren();
	}
	
	void PurgeDisabledChildren() {
		// purge all disabled children
		for (int childIndex = 0; childIndex < transform.childCount; childIndex++) {
            Transform childTransform = transform.GetChild(childIndex);
            if (!childTransform.gameObject.activeSelf) {
				// Destroy is deferred to the end of the frame, so childCount and the child indices
				// stay stable while this loop runs.
				Destroy(childTransform.gameObject);
			}
		}
	}
	
	void OnEnable()
	{
	}
}
