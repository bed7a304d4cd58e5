/*
 * Switches the assigned camera between orthographic and perspective depending on whether any menu
 * or store panel is showing. Awake looks each panel up by object name once, and Update then checks
 * every frame whether any panel that was found is active. If one is, the camera goes orthographic
 * with size 0.12, otherwise perspective. The lookups only succeed for objects active at Awake,
 * since GameObject.Find skips inactive ones.
 */
using UnityEngine;

public class Changecamera : MonoBehaviour {

	public  Camera camera;
	GameObject gmainmenu;
	GameObject storeWeaponMenu;
	GameObject storeCoinMenu;
	GameObject storeSupplyMenu;
	GameObject storeClothMenu;
	GameObject storeMainMenu;
	GameObject failPay;
	GameObject notEnoughCoins;
	void Awake()
	{
		gmainmenu = GameObject.Find ("MainMenuMap");
		storeWeaponMenu = GameObject.Find ("StoreWeapons");
		storeCoinMenu = GameObject.Find ("StoreCoins");
		storeSupplyMenu = GameObject.Find ("StoreSupplies");
		storeClothMenu = GameObject.Find ("StoreClothes");
		storeMainMenu = GameObject.Find ("StoreMain");
		failPay = GameObject.Find ("FailPay");
		notEnoughCoins = GameObject.Find ("NotEnoughCoins");
	}
	// Update is called once per frame
	void Update () {
		if(notEnoughCoins!=null || failPay!=null ||gmainmenu!=null || storeWeaponMenu!=null || storeCoinMenu!=null || storeSupplyMenu!=null || storeClothMenu!=null || storeMainMenu!=null){
			if((notEnoughCoins!=null && notEnoughCoins.active) || (failPay!=null && failPay.active) || (gmainmenu!=null && gmainmenu.active) || (storeWeaponMenu!=null && storeWeaponMenu.active) || (storeCoinMenu!=null && storeCoinMenu.active) || (storeSupplyMenu!=null && storeSupplyMenu.active) || (storeClothMenu!=null && storeClothMenu.active) || (storeMainMenu!=null && storeMainMenu.active)){
				camera.orthographic = true;
				camera.orthographicSize = 0.12f;
			}else{
				camera.orthographic = false;
			}
		}else{
			// Reached only when every lookup came back null; only the main-menu map is searched
			// again, and the other panels stay null because only Awake assigns them.
			gmainmenu = GameObject.Find ("MainMenuMap");
		}
	}
}
