/*
 * Forwards a store purchase to RewardRoulette.SpinAgainPurchased along with the purchased item.
 */
using UnityEngine;

public class SpinAgainPurchased : MonoBehaviour 
{
	public void OnStoreItemPurchased( StoreItem storeItem )
	{
		RewardRoulette.SpinAgainPurchased( storeItem );
	}
}
