/*
 * Builds analytics parameter dictionaries and reports mission start and end events. Each of the
 * three static dictionaries is returned to every caller and overwritten on the next call, so a
 * returned dictionary must be used before another call. ReportMissionEvent builds a detail string
 * from the mode name, mission name and condition, picks an event name from the condition, and
 * sends the event with equipment parameters. The helmet slot bgo_custom6 exists only while
 * Store.TaoZhuangNumber, reloaded from PlayerPrefs, is above 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsHelper {
	
	static Dictionary<string, string> customParameters = new Dictionary<string, string>(4);
	static Dictionary<string, string> storeItemParameters = new Dictionary<string, string>(3);
	static Dictionary<string, string> sectionParameter = new Dictionary<string, string>(1);
	
	static bool initialised = false;

	/// <summary>
	/// Runs once per process and adds the fixed keys that the getters later overwrite.
	/// </summary>
	static void InitialiseParameters() {
		
		if (initialised) return;
		
		initialised = true;
		
		customParameters.Add("bgo_custom3", string.Empty);
		customParameters.Add("bgo_custom4", string.Empty);
		customParameters.Add("bgo_custom5", string.Empty);
		if (PlayerPrefs.HasKey("TaoZhuangNumber")) Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
		// This key is added only if the number is above 2 at this moment; later writes guarded by
		// the same test add it through the indexer if the number rises afterwards.
		if (Store.TaoZhuangNumber > 2) customParameters.Add("bgo_custom6", string.Empty);
		customParameters.Add("bgo_custom7", string.Empty);
		
		storeItemParameters.Add("bgo_costcur", string.Empty);
		storeItemParameters.Add("bgo_section", string.Empty);
		storeItemParameters.Add("bgo_campaign", string.Empty);
		
		sectionParameter.Add("bgo_section", string.Empty);
	}
	
	public enum Condition {
		Start,
		Restart,
		Retry,
		Failed,
		Continued,
		Accomplished,
	}
	/// <summary>
	/// Returns an empty string without a level data manager. A scene before the first level gives
	/// the raw enum name "Main_Menu_Screens", with underscores. Otherwise the result is "chapter
	/// level"; Timebomb uses the level name alone. Arcade ignores the scene and uses the level
	/// count plus one, so a count of 4 gives "Level 5".
	/// </summary>
	public static string GetFullMissionName(int sceneIndex, GameModes gameMode) {
		
		PersistantLevelDataManager persistantLevelDataManager = PersistantLevelDataManager.GetInstance(); 
		if (persistantLevelDataManager == null) {
			return string.Empty;
		}
		if (sceneIndex < persistantLevelDataManager.firstLevelSceneIndex) {
			return AnalyticsGamePhase.GamePhase.Main_Menu_Screens.ToString();
		}
		
		string chapter = persistantLevelDataManager.GetChapterNameByLevelIndex(sceneIndex);
		string level = persistantLevelDataManager.GetFullLevelName(sceneIndex);
		string fullMissionName = chapter + " " + level;
		if (gameMode == GameModes.Timebomb) {
			fullMissionName = level;
		}
		if (gameMode == GameModes.Arcade) {
			fullMissionName = "Level " + (GameModeManager.GetLevelCount()+1).ToString();
		}
		return fullMissionName;
	}
	
	public static void ReportMissionEvent(int sceneIndex, Condition condition) {
		

		GameModes gameMode = GameModeManager.GetGameMode();
		string gameModeString = GameModeManager.GetModeName(gameMode);
		
		string eventValue = string.Empty;
		string eventDetail = gameModeString +" "+GetFullMissionName(sceneIndex, gameMode)+" "+condition.ToString();
		
		// Kept only for a condition not listed below; every current Condition value is mapped.
		string eventName = "Error: Event Name Not Set";
		
		switch (condition) {
		case Condition.Start:
		case Condition.Restart:
		case Condition.Retry:
		case Condition.Continued:
			eventName = "Game_Start";
			break;
		case Condition.Failed:
		case Condition.Accomplished:
			eventName = "Game_Complete";
			break;
		}
		
		// Clearing also drops bgo_custom6, so after this call the key comes back only when
		// Store.TaoZhuangNumber is above 2.
		customParameters.Clear();
		customParameters = AnalyticsHelper.GetCustomParameters(string.Empty, string.Empty, true);
		
		AnalyticsManager.OnEventWithCustomParameters(eventName, eventValue, eventDetail, customParameters);
		
	}
	
	/// <summary>
	/// Every slot is written on each call, so values from an earlier caller never carry over. With
	/// includeEquippedItems, the weapon, helmet and kevlar detail strings come from the currently
	/// equipped items.
	/// </summary>
	public static Dictionary<string, string> GetCustomParameters(string customParameter1, string customParameter2, bool includeEquippedItems) {
		
		if (PlayerPrefs.HasKey("TaoZhuangNumber")) Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
		if (!initialised) InitialiseParameters();
		
		if (customParameter1 != string.Empty) customParameters["bgo_custom3"] = customParameter1;
		else customParameters["bgo_custom3"] = string.Empty;
			
		if (customParameter2 != string.Empty) customParameters["bgo_custom4"] = customParameter2;
		else customParameters["bgo_custom4"] = string.Empty;
		
		if (includeEquippedItems) {
			
			customParameters["bgo_custom5"] = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Weapon).GetAnalyticsEventDetailString();
			if (Store.TaoZhuangNumber > 2) customParameters["bgo_custom6"] = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Helmet).GetAnalyticsEventDetailString();
			customParameters["bgo_custom7"] = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Kevlar).GetAnalyticsEventDetailString();
			
		}
		else {
			customParameters["bgo_custom5"] = string.Empty;
			if (Store.TaoZhuangNumber > 2) customParameters["bgo_custom6"] = string.Empty;
			customParameters["bgo_custom7"] = string.Empty;
		}
		return customParameters;
	}
	
	/// <summary>
	/// Same result as the three-argument overload with includeEquippedItems false.
	/// </summary>
	public static Dictionary<string, string> GetCustomParameters(string customParameter1, string customParameter2) {
		
		if (PlayerPrefs.HasKey("TaoZhuangNumber")) Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
		if (!initialised) InitialiseParameters();
		
		if (customParameter1 != string.Empty) customParameters["bgo_custom3"] = customParameter1;
		else customParameters["bgo_custom3"] = string.Empty;
			
		if (customParameter2 != string.Empty) customParameters["bgo_custom4"] = customParameter2;
		else customParameters["bgo_custom4"] = string.Empty;
			
		customParameters["bgo_custom5"] = string.Empty;
		if (Store.TaoZhuangNumber > 2) customParameters["bgo_custom6"] = string.Empty;
		customParameters["bgo_custom7"] = string.Empty;
		
		return customParameters;
	}
	
	/// <summary>
	/// Writes the three values as given, with no empty-string handling, into a dictionary shared by
	/// every caller.
	/// </summary>
	public static Dictionary<string, string> GetCustomStoreItemParameters(string currency, string category, string section){
		
		if (!initialised) InitialiseParameters();
		
		storeItemParameters["bgo_costcur"] = currency;
		storeItemParameters["bgo_campaign"] = category;
		storeItemParameters["bgo_section"] = section;
		
		return storeItemParameters;
	}
	
	/// <summary>
	/// Refreshes the section from the current game phase on every call, for example "Pause
	/// Screens".
	/// </summary>
	public static Dictionary<string, string> GetSectionParameter() {
		
		if (!initialised) InitialiseParameters();
		
		sectionParameter["bgo_section"] = AnalyticsGamePhase.GetGamePhaseAnalyticsString();
		
		return sectionParameter;
	}
	
}
