/*
 * Caches whether the store item named by autoCoinCollectorItemID is owned. It refreshes on equip,
 * on upgrade and whenever store data loads, joining Store.onStoreDataLoaded in Awake and leaving
 * it in OnDestroy.
 */
using System;
using UnityEngine;

public class EquipmentAutoCoinCollector : MonoBehaviour
{
	private bool autoCollects;

	public string autoCoinCollectorItemID = string.Empty;

	public bool AutoCollects()
	{
		return autoCollects;
	}

	public void OnEquip()
	{
		autoCollects = Store.GetItemOwned(autoCoinCollectorItemID);
	}

	public void OnUpgrade(StoreItem upgrade)
	{
		autoCollects = Store.GetItemOwned(autoCoinCollectorItemID);
	}

	public void OnStoreDataLoaded()
	{
		autoCollects = Store.GetItemOwned(autoCoinCollectorItemID);
	}

	private void Awake()
	{
		Store.onStoreDataLoaded = (Action)Delegate.Combine(Store.onStoreDataLoaded, new Action(OnStoreDataLoaded));
	}

	private void OnDestroy()
	{
		Store.onStoreDataLoaded = (Action)Delegate.Remove(Store.onStoreDataLoaded, new Action(OnStoreDataLoaded));
	}
}
