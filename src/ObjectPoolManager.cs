using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This object pool works on a prefab by prefab basis - it manages an instance of each prefab
/// which it operates upon. All objects are structured under a parent object.
/// </summary>
public class ObjectPoolManager : MonoBehaviour 
{
	/// <summary>
	/// Whether to use pooling for the instances.
	/// </summary>
	public static bool enablePooling = true;
	
	/// <summary>
	/// A bank of gameobjects which can be pooled by the system.
	/// You can assign both by adding them manually using the inspector and by using the
	/// an automated content management solution. But both only work when the game is instanciated
	/// (get called on)
	/// This array is does have a use - it allows the object instances to be initialized on assignment to this gameobject
	/// and so run any awake functions on calling of new object - we could also then use these objects for any preallocation of 
	/// objects we need. So you just add the objects in the editor - clear and simple.
	/// </summary>
	public GameObject[] objectPoolPrefabs; // prefabs with optional preAllocation of instance

	/// <summary>
	/// Used to detect if the application is in closing down mode (used to prevent pool access).
	/// </summary>
	private static bool applicationClosing = false;
	
	/// internal Singleton instance
	private static ObjectPoolManager internalInstance = null;
	
	public bool debugPoolManager = false;
	
	/// location in the hierarchy where the pool ojects are placed
	private Transform dynamicBin;

	/// PREFAB > POOL dictionnay
	private Dictionary<GameObject, ObjectPool> prefab2pool;

	/// INSTANCE > POOL dictionnay
	private Dictionary<GameObject, ObjectPool> instance2pool;
	
	private bool createNewPoolsAtRunTime = false;
	
	private bool warnOnNoPool = false;

	public static ObjectPoolManager instance 
	{
		get
		{
			return internalInstance;
		}
	}
	
	public static bool InstanceExists()
	{
		return internalInstance != null;
	}
	
	/// is application quitting (Singleton)
	void OnApplicationQuit()
	{
		internalInstance = null;
		applicationClosing = true;
	}
	
	
// ------------------------------------------------------------------
// STATIC API
// ------------------------------------------------------------------

	/// <summary>
	/// Retrieve the count of available/non-instanciated objects (in pool) for the given object
	/// </summary>
	public static int GetAvailableCount(GameObject prefab)
	{
		// if pooling is disabled then return 0
		if (!enablePooling)
		{
			return 0;
		}
		
		// I need to know how many of these are already in prefabs.
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;
		if (thisInstance != null)
		{
			return thisInstance.InternalGetAvailableCount(prefab);
		}
		else
		{
			Debug.LogError(typeof(ObjectPoolManager).Name + ".GetAvailableCount(): Could not get available count because " + typeof(ObjectPoolManager).Name + " is null.");
		}
		
		return 0;
	}
	
	/// <summary>
	/// Retrieve the count of allocated/instanciated objects for the given object
	/// </summary>
	public static int GetAllocatedCount(GameObject prefab)
	{
		// if pooling is disabled then return 0
		if (!enablePooling)
		{
			return 0;
		}
		
		// I need to know how many of these are already in prefabs.
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;
		if (thisInstance != null)
		{
			return thisInstance.InternalGetAllocatedCount(prefab);
		}
		else
		{
			Debug.LogError(typeof(ObjectPoolManager).Name + ".GetAllocatedCount(): Could not get allocated count because " + typeof(ObjectPoolManager).Name + " is null.");
		}
		
		return 0;
	}

	/// <summary>
	/// Preallocates the pool.
	/// </summary>
	/// <param name="prefab">Prefab.</param>
	/// <param name="count">Count.</param>
	public static void PreAllocatePool(GameObject prefab, int count)
	{
		// if pooling is disabled then return 0
		if (!enablePooling)
		{
			return;
		}
		
		// I need to know how many of these are already in prefabs.
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;
		if (thisInstance != null)
		{
			thisInstance.InternalPreAllocatePool(prefab, count);
		}
		else
		{
			Debug.LogError(typeof(ObjectPoolManager).Name + ".PreAllocatePool(): Could not pre allocate because " + typeof(ObjectPoolManager).Name + " is null.");
		}
	}
	
	// STATIC API FOR CROSS-COMPATIBILITY
	public static GameObject InstantiatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		// if pooling is disabled then use the standard way to create the object
		if (!enablePooling)
		{
			return Instantiate(prefab, position, rotation) as GameObject;
		}
		
		// get the singleton
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;
		
		if (thisInstance != null)
		{
			return thisInstance.InternalCreate(prefab, position, rotation);
		}
		else
		{
			Debug.LogError(typeof(ObjectPoolManager).Name + ".Instantiate(): Could not create instance because " + typeof(ObjectPoolManager).Name + " is null.");
		}
		
		return null;
	}
	
	public static void DestroyPooled(GameObject obj)
	{
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;
		
		if (thisInstance != null)
		{
			thisInstance.InternalDestroy(obj);
		}
	}	
	
	public static void DestroyPooled(GameObject obj, float delay)
	{
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;

		if (thisInstance != null)
		{
			if (delay > 0)
			{
				thisInstance.StartCoroutine(instance.InternalDestroy(obj, delay));
			}
			else
			{
				thisInstance.InternalDestroy(obj);
			}
		}
	}
	
	public static void AddPool(ObjectPool pool, GameObject prefab)
	{
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;
		
		if (thisInstance != null)
		{
			thisInstance.prefab2pool[prefab] = pool;
		}
	}
	
// ------------------------------------------------------------------
// Initialization
// ------------------------------------------------------------------

	private void Awake()
	{
		if (internalInstance != null)
		{
			// detroy any existing object pool manager/s except the very first one
			GameObject.DestroyImmediate(this.gameObject);
			return;
		}
		
		// cache a reference to the singleton
		internalInstance = this;
		
		// initize the pool dictionaries
		prefab2pool = new Dictionary<GameObject, ObjectPool>();
		instance2pool = new Dictionary<GameObject, ObjectPool>();

		// find the bin which we drop all the pooled objects in
		GameObject dynamicBinOfThisScene = CachedUniqueTagObjectMap.GetObject("DynamicBin");

		if (dynamicBinOfThisScene)
		{
			this.dynamicBin = dynamicBinOfThisScene.transform;
		}
		
		//make sure the appropriate resources are loaded
		this.InstantiateObjectPools("ObjectPools");
	}

	/// <summary>
	/// Instanciates the object pools.
	/// This function loads the pools at awake - you can either append to the objectPools array before awake
	/// or prodigally spawn them and have them automatically added to the resources or just use the opjectPools array...very easy.
	/// Or use a mixture of the three options, depending on your build management pipeline.
	/// </summary>
	/// <param name="resourceDirectory">Resource directory.</param>
	public void InstantiateObjectPools(string resourceDirectory)
	{
		//get resources
		UnityEngine.Object[] objs = Resources.LoadAll(resourceDirectory, typeof(GameObject));
		
		//Create a list of unity's objects that we can add to it so we don't have to return arrays
		List<GameObject> prefabs = new List<GameObject>();
		//loop thru resources
		if (objs != null) 
		{
			for (int i = 0; i < objs.Length; i++) 
			{
				GameObject obj = objs[i] as GameObject;
				if(obj == null)
					continue;
				
				if(!prefabs.Contains(obj))
				{
					prefabs.Add(obj);
				}
			}
		}
		
		//objectPoolPrefabs could contain items from Resource Loaded pools
		if(objectPoolPrefabs != null)
		{
			for ( int i = 0; i < objectPoolPrefabs.Length; i ++ )
			{
				GameObject poolObj = objectPoolPrefabs[i];
				if(poolObj == null)
					continue;

				if(!prefabs.Contains(objectPoolPrefabs[i]))
				{

					prefabs.Add(objectPoolPrefabs[i]);
				}
			}
		}
		
		
		//instanciate the prefabs in the resource list - so that wake and awake can be processed - the game objects should all contain
		//object pool components setup correctly with the right preAllocatePrefab component
		for ( int i = 0; i < prefabs.Count; i ++ )
		{
			GameObject instance = Instantiate(prefabs[i], this.gameObject.transform.position, this.gameObject.transform.rotation) as GameObject;
			if (instance != null)
			{
				instance.transform.parent = this.gameObject.transform;
			}
		}
	}
	
	/// Creates an object pool for a given prefab
	private ObjectPool CreatePool(GameObject prefab)
	{
		if (prefab == null)
		{
			Debug.LogWarning(typeof(ObjectPoolManager).Name + ".CreatePool(): Trying to instantiate a null prefab.");
		}
		
		if (this.debugPoolManager)
		{
			Debug.Log(typeof(ObjectPoolManager).Name + ".CreatePool() pool created for " + prefab.name);
		}

		GameObject poolObj = new GameObject(prefab.name + " Pool");
		ObjectPool pool = poolObj.AddComponent<ObjectPool>();
		pool.Prefab = prefab;

		return pool;
	}
	
	/// <summary>
	/// Retrieve the count of avaliable/non-instanciated objects (in pool) for the given object
	/// </summary>
	private int InternalGetAvailableCount(GameObject prefab)
	{
		if (!prefab2pool.ContainsKey(prefab))
		{
			return 0;
		}
		
		return this.prefab2pool[prefab].Count;
	}
	
	/// <summary>
	/// Retrieve the count of allocated/instanciated objects for the given object
	/// </summary>
	private int InternalGetAllocatedCount(GameObject prefab)
	{
		if (!this.prefab2pool.ContainsKey(prefab))
		{
			return 0;
		}
		
		return this.prefab2pool[prefab].InstanciatedCount;
	}

	/// Preallocated space before the game runs - this is useful if you know on what levels and when your running actions and particle effects
	/// this will optimize the pooling of your relevant objects and effects
	private void InternalPreAllocatePool(GameObject prefab, int count)
	{
		// check to see if the prefabs have been initialised with a pool controller - if not create a new pool class for them
		ObjectPool currentPool;
		if (!this.prefab2pool.ContainsKey(prefab))
		{
			currentPool = CreatePool(prefab);
			currentPool.gameObject.transform.parent = this.gameObject.transform;
			currentPool.transform.localPosition = Vector3.zero;
			prefab2pool[prefab] = currentPool;
		}
		else
		{
			currentPool = this.prefab2pool[prefab];
		}
		
		currentPool.PreAllocate(prefab, count);
	}
	
	/// Instanciate an GameObject from the pool
	private GameObject InternalCreate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		ObjectPool pool;
		
		if (!this.prefab2pool.ContainsKey(prefab))
		{
			if (this.createNewPoolsAtRunTime)
			{
				pool = CreatePool(prefab);
				pool.gameObject.transform.parent = this.gameObject.transform; //adding him as a child makes sense for organization.
				prefab2pool[prefab] = pool;
			}
			else
			{
				if (this.warnOnNoPool)
				{
					Debug.LogWarning(this.GetType().Name + "InternalCreate(): Creating non pooled object. prefab: " + prefab.name);
				}

				GameObject newNonPooledInstance = Instantiate(prefab, position, rotation) as GameObject;
				return newNonPooledInstance;
			}
		}
		else
		{
			pool = prefab2pool[prefab];
		}
		
		GameObject instance = pool.Instanciate(position, rotation, this.dynamicBin);
		
		// remember who's his pool
		instance2pool.Add(instance, pool);

		return instance;
	}
	
	private void InternalDestroy(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		
		// if we're not using pooling then just use a standard destroy
		if (!enablePooling)
		{
			Destroy(obj);
			return;
		}
		
		if (this.instance2pool.ContainsKey(obj))
		{
			if (this.debugPoolManager)
			{
				Debug.Log("Recyling object " + obj.name);
			}

			ObjectPool pool = this.instance2pool[obj];
			// delete link between instance/pool
			this.instance2pool.Remove(obj);
			// cleanup object pushed to the pool
			pool.Recycle(obj);
		}
		else
		{
			if (this.debugPoolManager)
			{
				Debug.LogError(this.GetType().Name + ".InternalDestroy(): Destroying non-pooled object " + obj.name + ".");
			}
			obj.transform.parent = null;
			obj.SetActive(false);
			Destroy(obj);
		}
	}
	
	private IEnumerator InternalDestroy(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay);
		this.InternalDestroy(obj);
	}
	
	/// I'm only accessible because I'm STATIC. I only consider the ObjectPool's configurated with pool policy 1.
	/// ( reclaimOnPoolDisable = true; )
	public static void EndOfLevelAutoPool()
	{
		ObjectPoolManager thisInstance = ObjectPoolManager.instance;
		
		if (thisInstance == null)
		{
			return;
		}
		
		// if the pool is being destroyed then we still end up with a load of cleared game objects which then have issues
		// we don't want that - so stop all pools from playing once the game closes
		if (thisInstance.instance2pool != null && !ObjectPoolManager.applicationClosing && Application.isPlaying)
		{
			// is there any point in recycling objects if we're not in play mode?
			
			GameObject[] activeObjects = new GameObject[thisInstance.instance2pool.Keys.Count];
			thisInstance.instance2pool.Keys.CopyTo(activeObjects, 0);	// copy array
			
			for (int i = 0; i < activeObjects.Length; i++)
			{
				GameObject obj = activeObjects[i];

				if (obj != null)
				{
					// kill of all the objects which are active in the system.
					if (thisInstance.instance2pool.ContainsKey(obj) && thisInstance.instance2pool[obj] != null && thisInstance.instance2pool[obj].reclaimOnPoolDisable)
					{
						// now we need to remove the children from the pool and just send a message right?
						bool tempActive = obj.activeSelf;
						obj.transform.parent = null;
						obj.SetActive(true);
						obj.SendMessage("OnEndOfLevelAutoPool", SendMessageOptions.DontRequireReceiver); // give the object manual control of how it is pooled - i.e create a coroutine and fade the particles or add a delay to the object before it pools
						obj.SetActive(obj.activeSelf && tempActive);
						
						if (obj.activeSelf)
						{
							// directly destroy the object if enableObjectPooling is false
							thisInstance.InternalDestroy(obj);
						}
					}
				}
			}
		}
	}
}
