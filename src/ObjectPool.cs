using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Manages the instances of one prefab (ObjectPoolManager has a reference to all ObjectPool's).
/// </summary>
[ExecuteInEditMode]
public class ObjectPool : MonoBehaviour
{
	/// <summary>
	/// Used to pre spawn new game objects within the pool
	/// This is an optional value.
	/// Both of these methods have there advantages where the prefab handles the preallocation if it is important that when an object is pooled and reactivated
	/// it is reset in anyway then using a prefab for pre-allocation will call the Start function and allow you to reset the object in the same way every time.
	/// Allocating the items at run time yourself allows the objects to be more unique at time of instantiation.
	/// </summary>
	public GameObject preAllocatePrefab; 

	/// <summary>
	/// Number of instances to allocate to this pool
	/// </summary>
	public int preAllocateCount; 
	
	/// Policy 1 (reclaim on disable)
	public bool reclaimOnPoolDisable = true;
	
	/// <summary>
	/// Warn if the pool is asked to create more objects then have been allocated.
	/// </summary>
	public bool warnOnPoolGrowth = true; 

	/// <summary>
	/// used to store to new allocated game objects before they are reparented
	/// </summary>
	private Vector3 spawnPosition = new Vector3(100, 100, -100);

	/// <summary>
	/// Object we are going to instantiate copies of
	/// </summary>
	private GameObject prefab;
	
	/// warnings counter
	private int warnNumber;
	
	/// <summary>
	/// Final number of instantiated objects. >= preAllocateCount
	/// </summary>
	private int instanciatedCount;
	
	/// QUEUE of Recycled GameObjects
	private Queue<GameObject> pool;
	
	// All objects which has not been used yet
	private List<GameObject> unused;
	
	private bool preallocated;
	
	/// <summary>
	/// Gets or sets the prefab.
	/// </summary>
	/// <value>
	/// The prefab.
	/// </value>
	public GameObject Prefab
	{
		get
		{
			return this.prefab;
		}

		set
		{
			this.prefab = value;
		}
	}
	
	/// <summary>
	/// Gets the instanciated count.
	/// </summary>
	/// <value>
	/// The instanciated count.
	/// </value>
	public int InstanciatedCount
	{
		get
		{
			return this.instanciatedCount;
		}
	}	
	
	public int Count
	{
		get
		{
			return this.pool.Count;
		}
	}

	public void StartPreAllocate()
	{
		// if someone sets the preAllocatePrefab var dynamically then we need to register the
		// new prefab with the object pool manager
		if (this.preAllocatePrefab != null)
		{
			ObjectPoolManager.AddPool(this, this.preAllocatePrefab);
		}

		// all objects which are children of this are going to get collected also and pooled
		this.CollectPreCreatedChildren();

		// this instanciatedCount count is stepped up as the prefabs are instantiated
		this.preallocated = (instanciatedCount >= this.preAllocateCount);

		// check to see if prefabs need allocating now...
		if (!preallocated && this.preAllocatePrefab != null)
		{
			preallocated = true;
			ObjectPoolManager.PreAllocatePool(preAllocatePrefab, this.preAllocateCount);
		}
	}

	/// <summary>
	/// Awakes to get a flag telling us if we are in play mode, thank god - it was getting really messy in the editor until I added this
	/// Also makes sure everything is setup correctly and allocates the correct amount of objects to the pool for preallocation.
	/// </summary>
	public void Awake()
	{
		if (!Application.isPlaying)
		{
			return; // this is because this is an executeInEditorMode script to flag the editor that we are in edit mode
		}
		
		this.pool = new Queue<GameObject>();
		this.unused = new List<GameObject>();
		this.prefab = this.preAllocatePrefab;

		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}

	/// <summary>
	/// A new instance load has been detected
	/// and is raised through the InitialisationController post load messages.
	/// </summary>
	public void OnPostLoad()
	{
		StartPreAllocate();
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}

	public void BuildProcess()
	{
		if (this.prefab == null)
		{
			return;
		}
		
		// prepopulate the pool
		for (var index = 0; index < this.preAllocateCount; index++)
		{
			GameObject instance = Instantiate(this.prefab, this.gameObject.transform.position, this.gameObject.transform.rotation) as GameObject;
            instance.transform.parent = this.gameObject.transform;
		}
	}
	
	/// <summary>
	/// Collects the pre-created children and sets them ready to be used as a pooled resource.
	/// </summary>
	private void CollectPreCreatedChildren()
	{
		int childCount = this.transform.childCount;

		for (int i = 0; i < childCount; i++)
		{
			GameObject instance = this.transform.GetChild(i).gameObject;

			if (!this.unused.Contains(instance))
			{
				instance.SendMessage("OnPreAllocate", SendMessageOptions.DontRequireReceiver);
				this.instanciatedCount++;
				this.unused.Add(instance);
				this.Recycle(instance);
			}
		}		
	}
	
	/// <summary>
	/// Preallocates the object defined withing the pool
	/// </summary>
	/// <param name='prefab'>
	/// The prefab to pre-allocate.
	/// </param> 
	/// <param name='count'>Number of instances to pre-allocate</param>
	public void PreAllocate(GameObject prefab, int count)
	{
		// grow the pool to match the required count
		while (this.instanciatedCount < count)
		{
			// update the objects believed to exist in the pool
			this.instanciatedCount++;
			
			// instantiate a new instance of the prefab
			GameObject instance = Instantiate(prefab, spawnPosition, Quaternion.identity) as GameObject;
			
			// callback anyone listening to this pool for events
			instance.SendMessage("OnPreAllocate", SendMessageOptions.DontRequireReceiver);

			// store a reference for the unused register
			this.unused.Add(instance);
			
			// launch the environment pooling
			this.Recycle(instance);
		}
	}
	
	/// <summary>
	/// Instanciate an GameObject from the pool
	/// </summary>
	/// <param name='position'>
	/// Spawning position ( where to drop the gazillions of dust between floors )
	/// </param>
	/// <param name='rotation'>
	/// Your Rotation
	/// </param>
	/// <param name='parent'>
	/// Objet will be instanciated to the pool by default. Could be changes on callback itself ( after Instanciate() )
	/// </param>
	public GameObject Instanciate(Vector3 position, Quaternion rotation, Transform parent)
	{
        GameObject obj = null;

		// Create the pool if it doesn't exist, allocate more if not enough
		if (this.pool.Count < 1)
		{
			// update the count of the instanciated object
			this.instanciatedCount++;
			
			// warn the developer
			if (this.warnOnPoolGrowth && Debug.isDebugBuild)
			{
				this.warnNumber++;
				Debug.LogWarning(this.GetType().Name + ".Instanciate(): Not enough objects in the pool. Allocating new object " + this.prefab.name + " instanciatedCount " + this.instanciatedCount + " warning " + this.warnNumber + ".");
			}
			
			obj = Instantiate(this.prefab, position, rotation) as GameObject;
			obj.name += this.instanciatedCount.ToString();
		}
		else
		{
			do
			{
				obj = this.pool.Dequeue();
			} while (obj == null && pool.Count > 0);
			
			if (obj == null)
			{
				Debug.LogError(this.GetType().Name + ".Instanciate(): One or more null object got into this pool. pool name: " + this.gameObject.name);
				if (this.warnOnPoolGrowth && Debug.isDebugBuild)
				{
					this.warnNumber++;
					Debug.LogWarning(this.GetType().Name + ".Instanciate(): Not enough objects in the pool. Allocating new object " + this.prefab.name + " number " + this.warnNumber + ".");
				}
				
				// update the count of the instanciated object
				this.instanciatedCount++;
				
				obj = Instantiate(this.prefab, position, rotation) as GameObject;
			}
			
			obj.transform.parent = parent;
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.SetActive(true);
			
			bool sendStart = true;
			if (this.unused.Count != 0 && unused.Contains(obj))
			{
				this.unused.Remove(obj);
				sendStart = false;
			}

			if (sendStart)
			{
				obj.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		return obj;
	}

	public void Recycle(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		Transform thisT = this.gameObject.transform;

		if (obj.transform.parent == thisT && this.pool.Contains(obj))
		{
			Debug.LogWarning("This object is already recycled. Game object name: " + obj.name + ".");
			return;
		}
		
		obj.SetActive(false);
		obj.transform.parent = thisT;
		obj.transform.localPosition = Vector3.zero;
		this.pool.Enqueue(obj);
	}

	private void Update()
	{
		if (!Application.isPlaying && this.preAllocatePrefab != null)
		{
			this.gameObject.name = this.preAllocatePrefab.name + "Pool";
		}
	}
}
