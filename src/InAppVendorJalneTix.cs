/*
 * Implements InAppVendor for the regional store by forwarding availability checks and restores to
 * the injected Store's online product request. A quantity other than one only logs a warning.
 * queryInProgress is raised by RequestProductData and lowered only by
 * QueryInventorySucceededEvent, which then tells the Store its item data arrived. enabled tracks
 * the last OnEnable or OnDisable call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class InAppVendorJalneTix : InAppVendor
{
	Store store;
	bool enabled = false;
	bool queryInProgress = false;

	
	#region implemented abstract members of InAppVendor
	public InAppVendorJalneTix(Store newStore)
	{
		store=newStore;
	}

	public void StartCheckInAppPurchasesAvailable()
	{
		// Skipped when the vendor was built with a null Store.
		if(store!=null) store.RequestOnlineProductInformation();
	}
	
	public void StopInAppPurchaseService()
	{
	}
	/// <summary>
	/// Restore transactions.
	/// </summary>
	public void RestoreTransactions()
	{

		if(store!=null) store.RequestOnlineProductInformation();
	}
	/// <summary>
	/// Purchases the product.
	/// </summary>
	/// <param name="productID">Product ID.</param>
	public void PurchaseProduct(string productID)
	{
		// Forwards with quantity 1, the only quantity that avoids the warning.
		PurchaseProduct(productID, 1);
	}
	/// <summary>
	/// Purchases the product.
	/// </summary>
	/// <param name="productID">Product ID.</param>
	/// <param name="quantity">Quantity to purchase.</param>
	public void PurchaseProduct(string productID, int quantity)
	{
		if (quantity != 1) 
		{
			Debug.LogWarning("Android In App Billing does not support multiple quantity purchases. Purchasing 1 "+productID+" instead of "+quantity+".");
		}
	}
	/// <summary>
	/// Requests the products.
	/// </summary>
	/// <param name="productIDs">Array of product IDs.</param>
	public void RequestProductData(List<string> productIDs)
	{
		if (!queryInProgress) 
		{
			queryInProgress = true;

		}
	}


	/// <summary>
	/// Raises the enable event.
	/// </summary>
	public void OnEnable()
	{
		if (!enabled) 
		{
		}
		enabled = true;
	}
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public void OnDisable()
	{
		if (enabled) 
		{
		}
		enabled = false;
	}
	#endregion

	public void ConsumeProduct(string productID)
	{
	}
	#region Events
	private void QueryInventorySucceededEvent()
	{
		// Cleared before notifying, so a request made from the Store's handler is not blocked.
		queryInProgress = false;
		store.VendorStoreItemDataReceived();
	}
	#endregion
}
