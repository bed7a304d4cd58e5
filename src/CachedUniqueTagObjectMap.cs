/*
 * Keeps one static tag-to-GameObject dictionary shared by the whole game. Objects enter it in
 * three ways: they register themselves through SetCachedObject, they are found lazily in
 * GetObject, or they are gathered in bulk through AquireCachedObjects, which the initialisation
 * code calls after spawning. Under Unity's overloaded equality, an entry whose object was
 * destroyed compares equal to null, and each entry point finds such entries again with
 * GameObject.FindWithTag instead of returning them. The map assumes one object per tag; with
 * duplicates, whichever object was stored or found last wins.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

// This class caches any gameobject with a valid and unique tag. This is useful effectively provide 
// 'singletons' with zero overhead, like the Main Camera for example (a very frequent table entry).
//
// Note: Even though the cached objects are 'singletons' with this class structure, it doesn't prevent
// you from making multiple instances of these objects, the results of those queries just may not be what
// you expected.

// Usage:
// string tag = "MainCamera";
// GameObject cameraObject = CachedUniqueTagObjectMap.GetObject( tag );

public class CachedUniqueTagObjectMap {
	
	private static bool debug = false;			// set to true to turn on debugging
	/// <summary>
	/// Set by the first AquireCachedObjects call and never cleared, so the preCacheTags of later
	/// calls are ignored.
	/// </summary>
	private static bool preCached = false;
	private static Dictionary<string, GameObject> cachedObjects = new Dictionary<string, GameObject>(50);
	
	public static void AquireCachedObjects(string[] preCacheTags) {
        // first, find any null objects that are cached or are new and unknown
        string[] tags = new string[cachedObjects.Keys.Count];							// create an array of string keys
		// Keys are copied to an array first so values can be reassigned inside the loop without
		// altering a collection being enumerated.
		cachedObjects.Keys.CopyTo(tags, 0);											// copy the cachedObject keys into the array
		for(int j = 0; j < tags.Length; j++) {										// iterate and inspect the array of cached objects
			if( cachedObjects[tags[j]] == null ) {									// one of the objects is null
				cachedObjects[tags[j]] = GameObject.FindWithTag(tags[j]);			// Find that object again, using it's tag, and add it to the dictionary
			}
		}
		
		// then, pre-cache any tags supplied
		if( !preCached ) {
			preCached = true;															// we only want to do this once, so set preCached to true so it's never called again
			for(int j = 0; j < preCacheTags.Length; j++) {
				string thisTag = preCacheTags[j];
				GameObject thisObject = null;
				if( cachedObjects.ContainsKey(thisTag) ) {
					thisObject = cachedObjects[thisTag];							// atempt to retrieve a cachdObject with this tag
					if( thisObject == null) {										// the cached object is null
						cachedObjects[thisTag] = GameObject.FindWithTag(thisTag);	// re find the object using it's tag and cache it in the dictionary
					}
				} else {															// the cached object was not in the dictionary so we need to find and cache it.
					// A tag with no matching object still gets an entry holding null, which the
					// next refresh or GetObject call searches for again.
					cachedObjects[thisTag] = GameObject.FindWithTag(thisTag);
				}
			}
		}
    }
	
	public static void SetCachedObject(string tag, GameObject cachedObject) {
		if( tag == null || tag == string.Empty ) {
			return;
		}
		
        if (cachedObjects.ContainsKey(tag)) {
			// Overwriting a live entry is allowed; it is only logged when debug is true.
			if( cachedObjects[tag] != null ) {
				if(debug) {
					Debug.Log ("CachedUniqueTagObjectMap.SetCachedObject() : Cached object overridden. tag: " + tag);
				}
			}
        }
		
        cachedObjects[tag] = cachedObject;
	}
	
	public static GameObject GetObject(string tag) {
		if( tag == null || tag == string.Empty ) {
			return null;
		}
		
        if (cachedObjects.ContainsKey(tag)) {
			if( cachedObjects[tag] != null ) {							// if the object exists in the cache and it's not null
	        	return cachedObjects[tag]; 								// return it
			}
        }
		
        GameObject o = GameObject.FindWithTag(tag);						// If we got here, the object has not been cached, so go find it, return it, and cache it
        // A failed search stores null, so the next call with this tag searches the scene again
        // rather than trusting the cache.
        cachedObjects[tag] = o;
        return o;
	}
}
