using UnityEngine;
using System.Collections.Generic;

public class SharedParticleManager : MonoBehaviour 
{
	private static SharedParticleManager instance;
	public	GameObject[]					particleObjects; // Optional game objects to include in the shared particles manager..
	
	private bool							instantiated                        = false;
	private System.Collections.Generic.Dictionary <string, GameObject> 		childMap 		    = new System.Collections.Generic.Dictionary <string, GameObject>();
	
	//------- STATIC FUNCTIONS ----------------
	public static SharedParticleManager GetInstance()
	{
		return instance;
	}
	
	//we want to know if this instance has created yet
	//if not we dont want to start the whole chain reaction that was causing our first database load to happen early
	//moved to late 2012 when we were wanting to reduce the number of loads
	public static bool InstanceExists()
	{
		return instance != null;
	}
	
	private void Awake( )
	{
		instance = this;
		// move somewhere out of sight and before any screen or world geometry
		this.transform.position = new Vector3 ( 100.0f, 100.0f, -100.0f );

		InstantiateParticles ( "SharedParticles" );
	}

	
	//  Usefull in editor as it allow us to force this to load again when entering play mode so changes to 
	// shared particles are visiable ..
	public void InstantiateParticles( string resourcesFolder )
	{
		if ( instantiated == true )
			return;

		instantiated = true;

		// Load from the resources folder
		Object[]	loadedObjects	= Resources.LoadAll( resourcesFolder );
		
		// Create or list of particlesystems,making sure
		// they are unique ..
		List <GameObject>	particlesList = new List <GameObject>( );

		for (int o=0; o <loadedObjects.Length; o++ ) 
		{
			GameObject go = loadedObjects[ o ] as GameObject;
			
			if ( go != null && particlesList.Contains( go ) == false ) 
				particlesList.Add( go );
		}
		
		// could have asking objs inthe scene '
		for (int o=0; o <particleObjects.Length; o++ ) 
		{
			GameObject go = particleObjects[ o ] as GameObject;	// don't warn of typecast as allow to get nulls
			
			if ( go != null && particlesList.Contains( go ) == false ) 
				particlesList.Add( go );
		}
		
		// Create them as child objects. retain efefct name.
            for (int p = 0; p < particlesList.Count; p++)
            {
                GameObject childEffect = Instantiate(particlesList[p], transform.position, transform.rotation) as GameObject;

			if ( childEffect != null )
			{
				childEffect.transform.parent			= transform;
				childEffect.transform.localPosition 	= Vector3.zero;

				// Ensure map contains object
				if ( childMap.ContainsKey( particlesList[ p ].name ) == false )
					childMap.Add( particlesList[ p ].name, childEffect );
				else
					Debug.LogError( "SharedParticleManager.GetSharedEffect() two children have the same name. They must be unique." );
			}
		}
	}

	private void OnEnable()
	{
	}
	
	public static	GameObject	GetSharedEffect			( string name )
	{
		if ( instance == null )
		{
			Debug.LogError( "SharedParticleManager.GetSharedEffect() sharedParticlesInstance does not exist");
			return null;
		}
		
		// Handle case were editor has been updated and
		// requires reloading ..
		if ( instance.instantiated == false )
			instance.InstantiateParticles( "SharedParticles" );

		// in the editorand play mode its possibl ethat the map might not have been populated ..
		// test if it exists and load particles as required if it doen't ....

		if ( instance.childMap.ContainsKey( name ) == true )
			return instance.childMap[ name ];

		Debug.LogError( "SharedParticles.GetSharedEffect() shared effect does not exist: " + name );
		return null;										
	}

}
