/*
 * Stands in for a real purchase vendor: most methods only log their name. RequestProductData is
 * the exception. It marks every store item as invalid with an empty price and then tells the store
 * that data arrived. Code waiting on product data can therefore carry on with nothing purchasable.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppVendorStub : InAppVendor {
	private Store store;
	
	public InAppVendorStub(Store newStore) {
		store=newStore;

	}
    	
	public void StartCheckInAppPurchasesAvailable() {
		Debug.Log("InAppVendorStub.StartCheckInAppPurchasesAvailable()");
	}
	
	public void StopInAppPurchaseService() {
		Debug.Log("InAppVendorStub.StopInAppPurchaseService()");
	}
	
	public void RestoreTransactions() {
		Debug.Log("InAppVendorStub.RestoreTransactions()");
	}
		
	public void PurchaseProduct(string productID) {
		Debug.Log("InAppVendorStub.PurchaseProduct()");
	}
	
	public void PurchaseProduct(string productID, int quantity) {
		Debug.Log("InAppVendorStub.PurchaseProduct()");
	}

	
	public void TestPurchaseProduct() {
		Debug.Log("InAppVendorStub.TestPurchaseProduct()");
	}
	
	public void TestRefundProduct() {
		Debug.Log("InAppVendorStub.TestPurchaseProduct()");
	}
	
	public void RequestProductData( List<string> productIDs) {
		// The requested IDs are ignored; every item from the static store list is cleared.
		StoreItem[] items = Store.GetStoreItems();
		for(int i = 0; i < items.Length; i++) {
			items[i].SaleItemValid = false;
			items[i].PriceString = string.Empty;
		}
		// Uses the Store given to the constructor, so that Store must not be null.
		store.VendorStoreItemDataReceived();
	}	
	
	//required due to IOS plugin, no need here
	public void OnEnable() {
		
	}		
	
	//required due to IOS plugin, no need here
	public void OnDisable() {
		
	}		
	
	/// <summary>
	/// Does nothing at all, not even logging.
	/// </summary>
	public void ConsumeProduct(string productID){
	}
}
