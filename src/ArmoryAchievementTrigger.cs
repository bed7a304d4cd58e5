/*
 * Activates or resets one in-game achievement whenever an equipped prefab changes, based on
 * whether the equipped helmet, kevlar and weapon match the required prefab names. An empty
 * requirement is skipped, and an empty achievementID turns the check off. The static event is
 * subscribed in Awake and unsubscribed in OnDestroy, so destroyed components stop receiving it.
 */
using UnityEngine;

public class ArmoryAchievementTrigger : MonoBehaviour {

	public string requiredHelmet = string.Empty;
	public string requiredKevlar = string.Empty;
	public string requireWeapon = string.Empty;
	
	public string achievementID = string.Empty;
	
	void Awake() {
	
		Equipment.onEquippedPrefabChanged += OnEquippedPrefabChanged;
	}
	
	void OnDestroy () {

		Equipment.onEquippedPrefabChanged -= OnEquippedPrefabChanged;
	}	

	void OnEquippedPrefabChanged (Equipment equipment) {
		
		// Starts true, so with all three requirements empty, any equipment change activates the
		// achievement.
		bool activate = true;
		
		if (achievementID == string.Empty) return;
		
		if (requiredHelmet != string.Empty) {

			var equippedEquipment = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Helmet);
			
			// No item equipped in a required slot counts as a mismatch.
			if (equippedEquipment == null) activate = false;
			else if (equippedEquipment.prefabName != requiredHelmet) activate = false;
		
		}
		
		if (requiredKevlar != string.Empty) {
			
			var equippedEquipment = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Kevlar);
			
			if (equippedEquipment == null) activate = false;
			else if (equippedEquipment.prefabName != requiredKevlar) activate = false;
			
		}
		
		if (requireWeapon != string.Empty) {
			
			var equippedEquipment = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Weapon);
			
			if (equippedEquipment == null) activate = false;
			else if (equippedEquipment.prefabName != requireWeapon) activate = false;
			
		}	
		
		// Resetting on a mismatch makes the achievement follow the current loadout rather than
		// stay earned.
		if (activate) InGameAchievementManager.ActivateAchievement(achievementID);
		else InGameAchievementManager.ResetAchievement(achievementID);
		
	}
}
