/*
 * Creates one persistent copy of the playHavenManager prefab per run, then destroys its own game
 * object. The static spawned flag makes later spawners skip creation.
 */
using UnityEngine;

public class PlayHavenSpawner : MonoBehaviour 
{
	public GameObject playHavenManager;
	
	private static bool spawned = false;
	
	private void Start () 
	{
		if( !spawned && playHavenManager != null )
		{
			spawned = true;
			playHavenManager = Instantiate( playHavenManager ) as GameObject;
			DontDestroyOnLoad( playHavenManager );		
			// Unparented and kept across scene loads.
			playHavenManager.transform.parent = null;
		}
		
		Destroy( this.gameObject );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
