using UnityEngine;

// Gets notified on loading of level data as it is persistent across scenes and thus needs a singleton
// which can receive the event when it loads.
public class LevelDataLoadedListener : MonoBehaviour {
	
	public bool removeMe = true;
}
