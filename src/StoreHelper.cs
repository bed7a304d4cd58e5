/*
 * Component wrapper that forwards a restore-purchases request to the Store singleton.
 */
using UnityEngine;


public class StoreHelper : MonoBehaviour 
{
	public void RestoreCompletedTransactions()
	{
		Store.RestoreCompletedTransactions();
	}
}
