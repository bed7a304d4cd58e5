/*
 * Contract each store vendor implements: service start and stop, product data requests, purchases,
 * restores, consumption and enable hooks.
 */
using System.Collections.Generic;

public interface InAppVendor  
{
	void StartCheckInAppPurchasesAvailable();
	void StopInAppPurchaseService();
	void RestoreTransactions();
	void PurchaseProduct(string productID);
	void PurchaseProduct(string productID, int quantity);
	void RequestProductData(List<string> productIDs);
	
	void OnEnable();
	void OnDisable();
	
	void ConsumeProduct(string productID);
}
