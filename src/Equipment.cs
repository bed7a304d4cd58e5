/*
 * Tracks which Equipment is equipped for each EquipmentType through a static dictionary shared by
 * all instances. Equip loads the prefab from Resources when needed, registers itself and fires
 * onEquippedPrefabChanged. It then dequips the previous holder and sends OnEquip to sibling
 * components. Achievements are reported only for equips not flagged as coming from a load. Store
 * selection events lead into Equip, and three hat IDs set the freeArmour flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Equipment : MonoBehaviour
{
	public enum EquipmentType
	{
		Weapon,
		Helmet,
		Kevlar
	}

	public EquipmentType equipementType;

	public bool equippedByDefault;

	private GameObject equipmentPrefab;

	public string prefabName;

	private bool freeArmour;

	public static Action<Equipment> onEquippedPrefabChanged;

	/// <summary>
	/// Holds one entry per type; a null entry is treated the same as a missing one.
	/// </summary>
	private static Dictionary<EquipmentType, Equipment> equippedPrefab = new Dictionary<EquipmentType, Equipment>();

	private string analyticsEventDetailString;

	public GameObject EquipmentPrefab
	{
		get
		{
			return equipmentPrefab;
		}
	}

	public bool FreeArmour
	{
		get
		{
			return freeArmour;
		}
	}

	public static GameObject GetEquippedPrefab(EquipmentType equippedType)
	{
		if (equippedPrefab.ContainsKey(equippedType))
		{
			return equippedPrefab[equippedType].equipmentPrefab;
		}
		return null;
	}

	public static Equipment GetEquippedEquipment(EquipmentType equippedType)
	{
		if (equippedPrefab.ContainsKey(equippedType))
		{
			return equippedPrefab[equippedType];
		}
		return null;
	}

	private static void SendEquippedChangedMessage(Equipment equipment)
	{
		if (onEquippedPrefabChanged != null)
		{
			onEquippedPrefabChanged(equipment);
		}
	}

	private void Start()
	{
		// Default items equip themselves at Start as loads, so no achievement is reported for
		// them.
		if (equippedByDefault)
		{
			freeArmour = false;
			Equip(true);
		}
		StoreItem component = GetComponent<StoreItem>();
		if (component != null)
		{
			analyticsEventDetailString = component.GetAnalyticsEventDetailString();
		}
		else
		{
			Debug.LogWarning("Equipment.Start() analyticsEventDetailString not properly set. game object: " + base.gameObject.name);
			analyticsEventDetailString = base.gameObject.name;
		}
	}

	public void Dequip(bool setFromLoad)
	{
		// For a default item during a load, this only clears the default flag and, if the slot is
		// empty, equips the item instead. Otherwise it sends OnDequip and drops the prefab,
		// leaving the dictionary entry to the new holder.
		if (equippedByDefault && setFromLoad)
		{
			equippedByDefault = false;
			if (!equippedPrefab.ContainsKey(equipementType) || equippedPrefab[equipementType] == null)
			{
				Equip(setFromLoad);
			}
			return;
		}
		equippedByDefault = false;
		SendMessage("OnDequip", this, SendMessageOptions.DontRequireReceiver);
		equipmentPrefab = null;
	}

	public void Equip(bool setFromLoad)
	{
		if (equipmentPrefab == null)
		{
			equipmentPrefab = Resources.Load(prefabName) as GameObject;
		}
		equippedByDefault = false;
		Equipment equipment = null;
		if (equippedPrefab.ContainsKey(equipementType) && equippedPrefab[equipementType] != null)
		{
			equipment = equippedPrefab[equipementType];
		}
		// Registration and the change message come before the old holder is dequipped. By then the
		// slot holds this item, so the old item's Dequip does not equip itself again.
		equippedPrefab[equipementType] = this;
		SendEquippedChangedMessage(this);
		if (equipment != null)
		{
			equipment.Dequip(setFromLoad);
		}
		SendMessage("OnEquip", this, SendMessageOptions.DontRequireReceiver);
		if (!setFromLoad)
		{
			if (equipementType == EquipmentType.Helmet)
			{
				InGameAchievementManager.ReportAchievement("helmet", 1);
			}
			if (equipementType == EquipmentType.Kevlar)
			{
				InGameAchievementManager.ReportAchievement("clothes", 1);
			}
			if (equipementType == EquipmentType.Weapon)
			{
				InGameAchievementManager.ReportAchievement("new_gun", 1);
			}
		}
	}

	/// <summary>
	/// Once the type has a dictionary entry, only that entry decides; before that, the default flag
	/// stands in.
	/// </summary>
	public bool IsEquipped()
	{
		if (equippedPrefab.ContainsKey(equipementType))
		{
			return equippedPrefab[equipementType] == this;
		}
		return equippedByDefault;
	}

	public string GetAnalyticsEventDetailString()
	{
		return analyticsEventDetailString;
	}

	/// <summary>
	/// With quantity above zero, any item equips, and freeArmour is set only for the three listed
	/// hats. With none owned, only those three hats equip, always as free armour.
	/// </summary>
	public void OnStoreItemSelected(StoreItem item)
	{
		if (item.GetQuantity() > 0)
		{
			if (item.storeItemID == "chicken_hat" || item.storeItemID == "headband" || item.storeItemID == "turtle_hat")
			{
				freeArmour = true;
			}
			else
			{
				freeArmour = false;
			}
			Equip(false);
		}
		else if (item.storeItemID == "chicken_hat" || item.storeItemID == "headband" || item.storeItemID == "turtle_hat")
		{
			freeArmour = true;
			Equip(false);
		}
	}

	public void OnStoreItemPurchased(StoreItem item)
	{
	}
}
