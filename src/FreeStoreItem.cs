/*
 * Promotion reward that gifts the store item found by storeItemID. Start resolves the item and
 * derives the shown description from it, and the icon too when none is set. For weapons, Reward
 * raises the saved upgrade level in PlayerPrefs and prices the next upgrade in coins from
 * NewDate.GunUpdateNeedCoins before calling StoreItem.Gift.
 */
using UnityEngine;


public class FreeStoreItem : PromotionReward {
	public string storeItemID = string.Empty;
	
	private StoreItem freeItem;
	
	void Start(){
		
		// If the ID matches no item, the method stops here and the inherited description and icon
		// stay as they are.
		freeItem = Store.GetStoreItem(storeItemID);
		
		if(freeItem == null)
			return;
		// Quantities above one are prefixed, e.g. quantity 3 puts "3 X " before the display title.
		if(freeItem.purchaseQuantity > 1){
			description = freeItem.purchaseQuantity.ToString() + " X " + freeItem.displayTitle + "h";
		}
		else
			description = freeItem.displayTitle + "h";
		
		// An icon assigned in the Inspector takes precedence over the item's own icon.
		if(icon == null)
			icon = freeItem.Icon;
	}
	
	public override void Reward()
	{
		if(freeItem.category == StoreItem.Category.Weapons){
			
			// Each weapon ID has its own PlayerPrefs key; the stored level is read, incremented
			// and written back. Pistol reads 0 when no key exists and so first becomes 1, while
			// the others read -1 and first become 0. IDs not listed leave weaponlevel unchanged.
			switch(freeItem.storeItemID)
			{
			case "pistol":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "PistolPropertyLevel" ,0);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "PistolPropertyLevel", freeItem.weaponlevel);
				
				break;
			case "shotgun":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "ShotgunPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "ShotgunPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "uzi":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "UziPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "UziPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "p90":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "SG90PropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "SG90PropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "rifle":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "RiflePropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "RiflePropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "light_machine_gun":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "LightGunPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "LightGunPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "auto_launcher":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "AutoLauncherPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "AutoLauncherPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "plasma_rifle":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "PlasmaPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "PlasmaPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "chicken_launcher":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "ChickenLauncherPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "ChickenLauncherPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "minigun":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "ChainGunPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "ChainGunPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "silenced_pistol":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "SilencedPistolPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "SilencedPistolPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "automatic_shotgun":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "AutoShotGunPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "AutoShotGunPropertyLevel" ,freeItem.weaponlevel);
				
				break;
			case "auto_sniper":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "AutoSniperPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "AutoSniperPropertyLevel" , freeItem.weaponlevel);
				
				break;
			case "quadzooka":
				freeItem.weaponlevel = PlayerPrefs.GetInt( "QuadzookaPropertyLevel" ,-1);
				freeItem.weaponlevel++;
				PlayerPrefs.SetInt( "QuadzookaPropertyLevel" , freeItem.weaponlevel);
				
				break;
			default:
				break;
			}
			// Switching to in-game currency makes the next price a coin price, matching the coin
			// table used below.
			if(freeItem.currencyType == StoreItem.CurrencyType.RealWorld){
				freeItem.currencyType = StoreItem.CurrencyType.InGame;
			}
				
			// The level indexes the coin table, e.g. level 2 reads GunUpdateNeedCoins[2]; a
			// failing lookup, such as a level past the table's end, is swallowed and leaves both
			// costs unchanged.
			try
			{
				freeItem.cost = NewDate.GunUpdateNeedCoins[freeItem.weaponlevel];
				freeItem.costPaidVersion = NewDate.GunUpdateNeedCoins[freeItem.weaponlevel];
			}
			catch( System.Exception )
			{
			}
		}
		freeItem.Gift();
	}
	
	public override bool RewardValid()
	{
		// The item is resolved here as well, so the check works even when Start has not run yet.
		if(freeItem == null){
			freeItem = Store.GetStoreItem(storeItemID);
		}
		// Returning false makes the roulette's picker draw again, so an owned once-off item is not
		// drawn.
		if(freeItem.purchaseType == StoreItem.PurchaseType.OnceOff && freeItem.GetOwned()){
			return false; //shouldn't offer the same upgrade a second time
		}
		return true;
	}
}
