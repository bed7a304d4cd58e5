/*
 * Spawns a Charlie from charliePrefab after copying settings from the spawner onto the prefab's
 * matching components, so the instance is created with them. The copied settings are the spawner's
 * CharlieShooting danger percentage, its CharlieHatActivator and CharlieAnimation fields, and
 * those of the first DropGun in its children. The copy is placed at the spawner's position and
 * rotation under the spawner's parent, its hat is activated and, if requested, its shadows are
 * turned off. The spawner then removes itself.
 */
using UnityEngine;

public class CharlieSpawner : MonoBehaviour {

	public GameObject charliePrefab;
	public bool disableCastShadows = false;

	private void Awake(){
	
		CharlieShooting spawnerShooting = this.GetComponent<CharlieShooting>();
		CharlieHatActivator spawnerHatActivator = this.GetComponent<CharlieHatActivator>();
		CharlieAnimation spawnerAnimation = this.GetComponent<CharlieAnimation>();
		DropGun spawnerDropGun = this.GetComponentInChildren<DropGun>();
		
		// These are the referenced prefab's own components, so values written below stay on it
		// after this spawner is gone and are what any later Instantiate of it starts from.
		CharlieShooting prefabShooting = this.charliePrefab.GetComponent<CharlieShooting>();
		CharlieHatActivator prefabHatActivator = this.charliePrefab.GetComponent<CharlieHatActivator>();
		CharlieAnimation prefabAnimation = this.charliePrefab.GetComponent<CharlieAnimation>();
		// Includes inactive children, and every DropGun in the prefab gets the settings of the
		// single DropGun found under the spawner.
		DropGun[] prefabDropGuns = this.charliePrefab.GetComponentsInChildren<DropGun>(true);
		
		prefabShooting.dangerShotPercentage = spawnerShooting.dangerShotPercentage;
		
		prefabHatActivator.extraHatDangerShotPercentage = spawnerHatActivator.extraHatDangerShotPercentage;
		prefabHatActivator.hasHat = spawnerHatActivator.hasHat;
		prefabHatActivator.addExtraDanger = spawnerHatActivator.addExtraDanger;
	
		prefabAnimation.activated = spawnerAnimation.activated;
		prefabAnimation.deactivateAfterPopout = spawnerAnimation.deactivateAfterPopout;
		prefabAnimation.despawnAnimation = spawnerAnimation.despawnAnimation;
		prefabAnimation.disableBeforeSpawn = spawnerAnimation.disableBeforeSpawn;
		prefabAnimation.idleAnimation = spawnerAnimation.idleAnimation;
		prefabAnimation.imediatelyVisible = spawnerAnimation.imediatelyVisible;
		prefabAnimation.maxWait = spawnerAnimation.maxWait;
		prefabAnimation.minWait = spawnerAnimation.minWait;
		prefabAnimation.randomSpawnDelay = spawnerAnimation.randomSpawnDelay;
		prefabAnimation.shootAnimation = spawnerAnimation.shootAnimation;
		prefabAnimation.spawnAnimation = spawnerAnimation.spawnAnimation;
		prefabAnimation.spawnDelay = spawnerAnimation.spawnDelay;
		prefabAnimation.stopAnimationsOnDespawn = spawnerAnimation.stopAnimationsOnDespawn;
		prefabAnimation.stopSpawn = spawnerAnimation.stopSpawn;
		
		if (prefabDropGuns != null) {
			for (int i = 0; i < prefabDropGuns.Length; i++) {
				prefabDropGuns[i].definateWeaponPickup = spawnerDropGun.definateWeaponPickup;
				prefabDropGuns[i].dropChance = spawnerDropGun.dropChance;
				prefabDropGuns[i].dropOffset = spawnerDropGun.dropOffset;
				prefabDropGuns[i].dropDelay = spawnerDropGun.dropDelay;
				prefabDropGuns[i].dropMachineGuns = spawnerDropGun.dropMachineGuns;
				prefabDropGuns[i].dropShotguns =	spawnerDropGun.dropShotguns;
				prefabDropGuns[i].dropBazookas = spawnerDropGun.dropBazookas;
			}
		}

		GameObject charlie = Instantiate( this.charliePrefab, this.transform.position, this.transform.rotation ) as GameObject;
		// Makes the Charlie a sibling of the spawner, so it remains when the spawner is destroyed
		// below.
		charlie.transform.parent = this.transform.parent;
		
		CharlieHatActivator hatActivator = charlie.GetComponent<CharlieHatActivator>();
		hatActivator.ActivateHat();

		// Disables cast shadows for every renderer.
		if (disableCastShadows) {
			Renderer[] renderers = charlie.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].castShadows = false;
			}
		}
		
		// The spawner is deactivated first, then destroyed at once rather than at the end of the
		// frame.
		this.gameObject.SetActive(false);	
		DestroyImmediate(this.gameObject);
	}
}
