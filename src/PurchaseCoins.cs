/*
 * On a store purchase message, adds coinNumber coins to the wallet.
 */
using UnityEngine;

public class PurchaseCoins : MonoBehaviour {
	
	public int coinNumber = 0;
	
	void OnStoreItemPurchased( StoreItem storeItem )
	{
		// Grant coins
		Wallet.AddCoins(coinNumber);
	}
}
