/*
 * Brings up the game's persistent objects from an ordered list of InitialisationParameters, then
 * tells registered listeners that loading is done. The first controller to wake becomes the static
 * instance and survives scene loads. A controller in a later scene hands its own list to that
 * instance, so new objects are parented under the first controller. Awake spawns the objects and
 * refreshes the tag cache; Start then runs PostLoad, which fires onPostLoad and then onLatePostLoad
 * unless the scene is flagged as the spawn scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Handles all of the initialisation of 'InitialisationParameters'
/// This class is designed to ensure a deterministic order of started up objects, likewise Awake() and OnPostLoad() events are all used.
/// </summary>
public class InitialisationController : MonoBehaviour
{
	public InitialisationParameters[] initialisationOrder;
	public bool spawnScene = false;
	public string[] cacheTags;
	public bool noSpawnSceneDefined = true;
    /// <summary>
    /// Tags to pre-cache: the inspector cacheTags plus the tag of every uniquely tagged instance
    /// spawned at play time, without duplicates.
    /// </summary>
    List<string> cacheTagsList = new List<string>();

    // this used is some scenes rather than awake(), essentially if the InitialisationController instance we're using is
    // in the spawn scene these values will break things, so we use them sparingly.
    static bool spawnSceneActive = false;
    static event Action onPostLoad;
    static event Action onLatePostLoad;
    bool testSpawnScene = false;
    /// <summary>
    /// True once PostLoad has fired in the current scene; both Awake branches reset it, so
    /// immediate callbacks wait for Start.
    /// </summary>
    static bool postLoadingCalled = false;
    static public void RegisterPostLoadMessageObject(Action postLoad) {					// use these when needing to ensure postLoad is called on the function under all circumstances
        onPostLoad += postLoad;
        // A listener that registers after post-load has already fired, outside a spawn scene, is
        // called at once so it never misses the message; it also stays subscribed for later loads.
        if(postLoadingCalled && !spawnSceneActive) {
            postLoad();
        }
    }

    static public void RegisterLatePostLoadMessageObject(Action postLoad) {
        onLatePostLoad += postLoad;
        if(postLoadingCalled && !spawnSceneActive) {
            postLoad();
        }
    }
    static public void UnregisterPostLoadMessageObject(Action postLoad) {
        onPostLoad -= postLoad;
        onLatePostLoad -= postLoad;
    }

    // Spawns undestroyed initialisationParameters and their associated prefabs, if unconfigured for the situation that we're already in.
    void SpawnPrefabs(InitialisationParameters[] parameters, bool gamePlaying) {
		// For example, playing in the editor without testSpawnScene passes the third clause, while
		// a build with spawnScene and noSpawnSceneDefined both false spawns nothing.
		if( (spawnScene && testSpawnScene)  || 												// when we're testing the spawn scene
			  (spawnScene && !gamePlaying)	||  											// when we're in editor spawnscene mode
			  (gamePlaying && (Application.isEditor && !testSpawnScene)) || 		// all other cases within the game when in the editor, except for testing the spawn scene
				  (noSpawnSceneDefined && gamePlaying))  							                // when the game is playing and there's no spawn scene defined - required for spawnSceneless projects or our unit test scenes
		{
			for(int j = 0; j < parameters.Length; j++) {
				// An existing uniquely tagged object is reused before anything is instantiated, so
				// a persistent object carried over from an earlier scene is not duplicated.
				if(gamePlaying && parameters[j].Instance == null && parameters[j].uniquelyTagged) {	// Attempt to retrieve from parameters the instance of the initialisation prefab, if it's never been cached
					parameters[j].Instance = CachedUniqueTagObjectMap.GetObject(parameters[j].prefab.tag);
				}
				if(parameters[j].Instance == null && parameters[j].activated) {							// if the instance doesn't exist
					parameters[j].Instantiate();			// create the instance from the prefab
				}
				if(parameters[j].Instance == null) {		// not activated and not found, nothing to parent or cache
					continue;
				}
				
				// Persisted objects are moved under this controller at its local origin, so they
				// live inside the controller's own persistent hierarchy.
				if(gamePlaying && parameters[j].dontDestroyOnLoad) {
					parameters[j].Instance.gameObject.transform.parent = gameObject.transform;			// set it's parent to the initialisation controller object
					parameters[j].Instance.gameObject.transform.localPosition = Vector3.zero;			// zero is position
					DontDestroyOnLoad(parameters[j].Instance.gameObject);								// finally mark it as don't destroy on load
				}
                if(gamePlaying && parameters[j].uniquelyTagged && !cacheTagsList.Contains(parameters[j].Instance.tag)) {
                    cacheTagsList.Add(parameters[j].Instance.tag);
                }
			}
		}
    }
	
	/// <summary>
	/// deprecated - build process carried out the InspectorControllerEditor.cs
	/// </summary>
	public void BuildProcess() {
		SpawnPrefabs(initialisationOrder, false);
	}
	
	 public void Awake() {
        if(instance != null && instance != this) {      // if some other instance of the initialisationController has gotten to the awake() function first
            postLoadingCalled = false;
            // A later scene's controller spawns its list through the persistent instance, so
            // placement and the spawn flags come from that instance, while spawnSceneActive
            // follows this scene.
            spawnSceneActive = spawnScene;
            instance.SpawnPrefabs(initialisationOrder, true);
            CachedUniqueTagObjectMap.AquireCachedObjects(cacheTagsList.ToArray());
        } else {
            instance = this;
            DontDestroyOnLoad(gameObject);

            postLoadingCalled = false;											// reset different bits n bobs incase we got here from a call to InitialisationController using a cached prefab
            if (cacheTags!=null && cacheTags.Length > 0) {
                cacheTagsList.AddRange(cacheTags);
            }

            spawnSceneActive = spawnScene;
            SpawnPrefabs(initialisationOrder, true);
            CachedUniqueTagObjectMap.AquireCachedObjects(cacheTagsList.ToArray());
        }
    }
	
	void Start() {
		if(instance != null && instance != this) {			// if some other instance of the initialisationController has gotten to the awake() function first
			spawnSceneActive = spawnScene;
			instance.PostLoad(spawnScene);
		} else {
			PostLoad(spawnScene);
		}
	}
	
	static InitialisationController instance = null;
	void PostLoad(bool calledFromSpawnScene) {
        // A spawn scene never fires the post-load events; they wait for the next scene whose
        // controller is not flagged.
        if(calledFromSpawnScene) {		// we only want calls from where the instance is not the spawn scene
            return;
        }
		
        postLoadingCalled = true;
		if(onPostLoad != null) {
			// All onPostLoad listeners run before any onLatePostLoad listener, giving a second stage
			// for code that depends on the first.
			onPostLoad();
		}
		
		if(onLatePostLoad != null) {
			onLatePostLoad();
		}
	}
}
