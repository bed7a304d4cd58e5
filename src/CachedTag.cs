/*
 * Registers its own GameObject in CachedUniqueTagObjectMap under its tag on Awake, so later
 * lookups by that tag skip a scene search.
 */
using UnityEngine;

// this simple script caches itself (the gameobject it's attached to) in the CachedUniqueTagObjectMap, using it's
// associated tag.
public class CachedTag : MonoBehaviour {

	private void Awake() {
		if (gameObject.tag != string.Empty && !gameObject.CompareTag("Untagged")) {
			CachedUniqueTagObjectMap.SetCachedObject(gameObject.tag, gameObject);
		} else {
			Debug.LogWarning("CachedTag.Awake(): No tag on cachedTag.gameObject " + gameObject.name + ".");
		}
	}
}
