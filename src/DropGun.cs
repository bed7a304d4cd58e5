/*
 * Decides what an enemy drops when the drop chance and game mode allow weapon drops: either one
 * fixed pickup or a random pick among one candidate per weapon category, and otherwise coins.
 * Awake caches the player's PlayerShooting component and, in Timebomb mode, lowers dropChance
 * before base Awake runs. Drop reads the player's current gun level and pickup prefab and passes
 * them to AddWeaponFromList for each category. The scratch lists are cleared and refilled on each
 * call rather than allocated anew.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropGun : DropItem
{ 
	public GameObject definateWeaponPickup;
	public GameObject[] dropRifles;
	public GameObject[] dropMachineGuns;
	public GameObject[] dropShotguns;
	public GameObject[] dropBazookas;
	public GameObject[] dropPistols;
	public GameObject[] dropSMGs;
	public GameObject[] dropGrenadeLaunchers;
	public GameObject[] dropSnipers;
	public GameObject[] dropSilenced;
	public GameObject dropCoin;

    private PlayerShooting playerShooting;
	public int numCoins = 1;

    private List<GameObject> filteredDropObjects = new List<GameObject>(6);
    private List<GameObject> scratchObjects = new List<GameObject>(3);
	private List<GameObject> scratchAllWeapons = new List<GameObject>(3);


    public override void Awake()
    {
        playerShooting = CachedUniqueTagObjectMap.GetObject( "Player" ).GetComponent<PlayerShooting>();

        if (GameModeManager.GetGameMode() == GameModes.Timebomb)
        {
            dropChance = 0.09f;
        }
        base.Awake();
    }

	/// <summary>
	/// Adds at most one pickup from a category to finalList, chosen only among pickups whose
	/// storeID is owned in the Store. Two copies are filled so that removing unowned entries from
	/// scratchObjects never shifts the list being iterated.
	/// </summary>
	private void AddWeaponFromList(ref List<GameObject> finalList, GameObject[] weaponList, int currentLevel, GameObject playerCurrentGunPrefab)
	{
		scratchObjects.Clear();
		scratchAllWeapons.Clear();

		scratchObjects.AddRange(weaponList);
		scratchAllWeapons.AddRange(weaponList);
		
		for (int i = 0; i < scratchAllWeapons.Count; ++i)
		{
			GameObject go = scratchAllWeapons[i];
			string storeID = go.GetComponent<PickupGun>().storeID;
			
			if(!Store.GetItemOwned(storeID))
			{
				scratchObjects.Remove(go);
			}
		}
		
		// If the player's current gun is the last owned entry in this category, the category adds
		// nothing, so the player is not offered that same gun again.
		if(playerCurrentGunPrefab != null && scratchObjects.Contains(playerCurrentGunPrefab) && scratchObjects.IndexOf(playerCurrentGunPrefab) == scratchObjects.Count - 1)
			return;
		
		if(scratchObjects.Count > 0)
		{
		    // The level indexes the owned list and is capped at its end: with three owned guns,
		    // level 1 picks index 1 and level 5 picks index 2.
		    GameObject product = scratchObjects[Mathf.Min(currentLevel, scratchObjects.Count - 1)];
			
		    finalList.Add(product);
		}
	}

	public override void Drop ()
	{
	    // When weapon drops are off or the roll fails, numCoins coins drop instead of a weapon.
	    if (!GameModeManager.GetWeaponDrops() || Random.value > dropChance || dropChance == 0)
	    {
	        if ( dropCoin != null )
	        {
	            for ( int i = 0; i < numCoins; ++i )
	            {
	                Drop( dropCoin );
	            }
	        }
	        return;
	    }
		
	    int currentLevel = playerShooting.CurrentGun.level;
		GameObject playerPickupPrefab = playerShooting.CurrentGun.pickUp;

	    filteredDropObjects.Clear();

		// The fixed pickup is used unless it equals the player's current gun, in which case the
		// category lists supply the candidates.
		if (definateWeaponPickup != null && definateWeaponPickup != playerPickupPrefab)
		{
			filteredDropObjects.Add( definateWeaponPickup );
		} 
		else 
		{
			AddWeaponFromList(ref filteredDropObjects, dropRifles, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropMachineGuns, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropShotguns, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropBazookas, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropGrenadeLaunchers, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropPistols, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropSMGs, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropSnipers, currentLevel, playerPickupPrefab);
			AddWeaponFromList(ref filteredDropObjects, dropSilenced, currentLevel, playerPickupPrefab);
		}
	    // If no category offered a candidate, a single coin drops rather than numCoins coins.
	    if (filteredDropObjects.Count == 0)
	    {
	        if ( dropCoin != null )
	        {
	            Drop( dropCoin );
	        }
	        return;
	    }
	    
		int rnd = Random.Range (0, filteredDropObjects.Count);
		rnd = Mathf.Clamp(rnd, 0, filteredDropObjects.Count - 1);
	    Drop( filteredDropObjects[rnd] );
	}
}
