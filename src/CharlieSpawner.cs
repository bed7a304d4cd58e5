using UnityEngine;

public class CharlieSpawner : MonoBehaviour {

	public GameObject charliePrefab;
	public bool disableCastShadows = false;

	private void Awake(){
	
		CharlieShooting chraCharlieShooting = this.GetComponent<CharlieShooting>();
		CharlieHatActivator chraCharlieHatActivator = this.GetComponent<CharlieHatActivator>();
		CharlieAnimation chraCharlieAnimation = this.GetComponent<CharlieAnimation>();
		DropGun chraDropGun = this.GetComponentInChildren<DropGun>();
		
		CharlieShooting chCharlieShooting = this.charliePrefab.GetComponent<CharlieShooting>();
		CharlieHatActivator chCharlieHatActivator = this.charliePrefab.GetComponent<CharlieHatActivator>();
		CharlieAnimation chCharlieAnimation = this.charliePrefab.GetComponent<CharlieAnimation>();
		DropGun[] chDropGun = this.charliePrefab.GetComponentsInChildren<DropGun>(true);
		
		chCharlieShooting.dangerShotPercentage = chraCharlieShooting.dangerShotPercentage;
		
		chCharlieHatActivator.extraHatDangerShotPercentage = chraCharlieHatActivator.extraHatDangerShotPercentage;
		chCharlieHatActivator.hasHat = chraCharlieHatActivator.hasHat;
		chCharlieHatActivator.addExtraDanger = chraCharlieHatActivator.addExtraDanger;
	
		chCharlieAnimation.activated = chraCharlieAnimation.activated;
		chCharlieAnimation.deactivateAfterPopout = chraCharlieAnimation.deactivateAfterPopout;
		chCharlieAnimation.despawnAnimation = chraCharlieAnimation.despawnAnimation;
		chCharlieAnimation.disableBeforeSpawn = chraCharlieAnimation.disableBeforeSpawn;
		chCharlieAnimation.idleAnimation = chraCharlieAnimation.idleAnimation;
		chCharlieAnimation.imediatelyVisible = chraCharlieAnimation.imediatelyVisible;
		chCharlieAnimation.maxWait = chraCharlieAnimation.maxWait;
		chCharlieAnimation.minWait = chraCharlieAnimation.minWait;
		chCharlieAnimation.randomSpawnDelay = chraCharlieAnimation.randomSpawnDelay;
		chCharlieAnimation.shootAnimation = chraCharlieAnimation.shootAnimation;
		chCharlieAnimation.spawnAnimation = chraCharlieAnimation.spawnAnimation;
		chCharlieAnimation.spawnDelay = chraCharlieAnimation.spawnDelay;
		chCharlieAnimation.stopAnimationsOnDespawn = chraCharlieAnimation.stopAnimationsOnDespawn;
		chCharlieAnimation.stopSpawn = chraCharlieAnimation.stopSpawn;
		
		if (chDropGun != null) {
			for (int i = 0; i < chDropGun.Length; i++) {
				chDropGun[i].definateWeaponPickup = chraDropGun.definateWeaponPickup;
				chDropGun[i].dropChance = chraDropGun.dropChance;
				chDropGun[i].dropOffset = chraDropGun.dropOffset;
				chDropGun[i].dropDelay = chraDropGun.dropDelay;
				chDropGun[i].dropMachineGuns = chraDropGun.dropMachineGuns;
				chDropGun[i].dropShotguns =	chraDropGun.dropShotguns;
				chDropGun[i].dropBazookas = chraDropGun.dropBazookas;
			}
		}

		GameObject charlie = Instantiate( this.charliePrefab, this.transform.position, this.transform.rotation ) as GameObject;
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
		
		this.gameObject.SetActive(false);	
		DestroyImmediate(this.gameObject);
	}
}
