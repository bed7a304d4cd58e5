/*
 * Purchase messages activate the coin mint at level; refund messages deactivate it, ignoring
 * quantity.
 */
using UnityEngine;

public class PurchaseCoinMint : MonoBehaviour {
	
	public int level = 1;
	
	void OnStoreItemPurchased( StoreItem item )
	{
		// Grant Mint Id
		GrantCoinMint();
	}
	
	void OnStoreItemRefunded( int quantity )
	{
		Wallet.DeactivateCoinMint(level);
	}
	
	void GrantCoinMint()
	{
		Wallet.ActivateCoinMint(level);
	}
	
}
