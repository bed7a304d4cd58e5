using UnityEngine;

public class DropItem : MonoBehaviour
{
	public GameObject[] dropObjects; // The item to be spawned on reaching '0' hit points
	public bool dropOnDeath = false; // Will the item drop when the enemy is killed
	public bool dropOnRescued = false; // Will the item drop when the drop is rescued
	public bool dropOnPickedUp = false; //Will the item drop when another item is picked up (for parachute mechanics where we want to keep spawning coins)
	public float dropDelay = 0; // The delay to spawn an item in seconds
	public bool autoPickupCoinsOverride = false; // Coins will be sucked into the player immediately
	public float dropChance = 1f;
	public Vector3 dropOffset = Vector3.zero;
	
	protected bool autoPickupCoins = false; // Drop is from an enemy, coins will be sucked into the player immediately

	public virtual void Awake()
	{
	}
	
	private void OnDamaged(Health.OnDamagedParameters parameters)
	{
		//if enemy dies
		if (dropOnDeath && parameters.killed)
		{
			autoPickupCoins = parameters.autoPickupCoins;
			if(dropDelay > 0)
			{
				//Invoke item to drop with a pre-set delay
				//Might be used to animate enemy before dropping an item (e.g. Zombie getting up before dieing again and dropping an item)
				Invoke("Drop", dropDelay);
			}
			else
			{
				Drop();
			}
		}
	}

	private void OnRescued()
	{
		if (dropOnRescued)
		{
			autoPickupCoins = false;
			//Invoke item to drop with a pre-set delay
			//Might be used to animate rescuing before dropping an item
			Invoke("Drop", dropDelay);
		}
	}

	public virtual void Drop ()
	{	
		if(dropObjects == null || dropObjects.Length == 0)
		{
			return;
		}

		if(Random.value > dropChance || dropChance == 0)
		{
			return;
		}

		int rnd = Random.Range( 0, dropObjects.Length );
		rnd = Mathf.Clamp( rnd, 0, dropObjects.Length - 1 );
		Drop( dropObjects[rnd] );
	}
	
	protected GameObject Drop ( GameObject dropObject )
	{
		if ( dropObject == null )
		{
			Debug.LogWarning( gameObject.name + " " + GetType().Name + ".OnKill(): Trying to drop null object." );
			return null;
		}
		return ObjectPoolManager.InstantiatePooled( dropObject, transform.position + dropOffset, transform.rotation );
	}

	private void OnPickedUp()
	{
		if (dropOnPickedUp)
		{
			autoPickupCoins = false;
			Invoke("Drop", dropDelay);
		}
	}
}
