/*
 * Keeps the set of one-time popup names the player has already seen and stores it as a single
 * comma-separated PlayerPrefs string under the "SHOW_ONCE" key. Start hooks Load to the save
 * manager's awake event and to its cloud key-value sync for "SHOW_ONCE", and hooks Save to the
 * level-ended event; OnDestroy removes the same handlers. Callers ask HasShownPopup and record
 * with MarkPopupAsShown. Marking only changes memory, so a new name is written at the next level
 * end or on ResetData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// Controls save loading of viewed popups that should only be shown once. Should be attached to a persistent game object
public class PersistentShowOncePopupData : MonoBehaviour {
	/// <summary>
	/// When true in a debug build, HasShownPopup reports every popup as unseen.
	/// </summary>
	public bool alwaysShow = false;
	/// <summary>
	/// When true, Start asks the save manager to delete the stored key before the loaders are
	/// registered.
	/// </summary>
	public bool deleteSaveData = false;
	
	/// <summary>
	/// Names seen so far; MarkPopupAsShown adds each name at most once.
	/// </summary>
	private List<string> popupsShown = new List<string>();
	
	#region private member data
	private const string ID_POPUPS_SHOWN = "ID_POPUPS_SHOWN";
	/// <summary>
	/// Single delimiter for saving and loading, so a popup name containing a comma would split into
	/// two tokens on load.
	/// </summary>
	private char[] separator = new char[]{','};
	
	#endregion
	
#region Start and Destroy
	void Start(){
		if( deleteSaveData ){
			SaveGameManager.Trigger( DeleteSaveData );
		}
		
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onAwakeEvent,   Load );
		// Old files saved stuff to separate cloud key.
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onCloudSyncKeyValueEvent, "SHOW_ONCE", Load );
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onLevelEndedEvent, Save );
	}
	
	void OnDestroy(){
		SaveGameManager.onAwakeEvent -= Load;
		SaveGameManager.onCloudSyncKeyValueEvent["SHOW_ONCE"] 
			-= Load;
		SaveGameManager.onLevelEndedEvent -= Save;
	}
#endregion
	
#region data access
	public void ResetData(){
		popupsShown.Clear();
		SaveGameManager.Trigger( Save );
	}
#endregion
	
#region loading and saving
	public void DeleteSaveData( string playerID, string deviceID, bool playerIDAuthenticed ){ 
		PlayerPrefs.DeleteKey( "SHOW_ONCE" );
	}
	
	/// <summary>
	/// Example: names "a" and "b" produce "ID_POPUPS_SHOWN,2,a,b,"; the trailing comma is dropped
	/// on load by RemoveEmptyEntries.
	/// </summary>
	public void Save( string playerID, string deviceID, bool playerIDAuthenticed ){
		string saveString = string.Empty;
		saveString += ID_POPUPS_SHOWN + separator[0];
		saveString += popupsShown.Count.ToString() + separator[0];
		for( int i = 0; i < popupsShown.Count; i++ ){
			saveString += popupsShown[i] + separator[0];
		}		
		PlayerPrefs.SetString( "SHOW_ONCE", saveString );
	}
	
	public void Load( string playerID, string deviceID, bool playerIDAuthenticed ){
		
		if( !PlayerPrefs.HasKey( "SHOW_ONCE" ) ){
			return;
		}
		
		try{	
			string loadString = PlayerPrefs.GetString( "SHOW_ONCE" );			
			string[] loadParts = loadString.Split( separator, StringSplitOptions.RemoveEmptyEntries );		
			for( int i = 0, iMax = loadParts.Length; i < iMax; i++ ){		
				// Tokens other than the marker are skipped; after the marker the next token is the
				// count and the following count tokens are names.
				switch( loadParts[i] ){
					case ID_POPUPS_SHOWN:
						i++;
						int popupCount = int.Parse( loadParts[i] );
						for( int j = 0; j < popupCount; j++ ){
							i++;
							// Names are appended to the current list rather than replacing it.
							popupsShown.Add( loadParts[i] );
						}
						break;
				}
			}
		} catch( Exception ) {		
			// A non-numeric count, or a count larger than the remaining tokens, throws and removes
			// the whole key; names added before the throw stay in memory.
			Debug.LogError("PersistantShowOncePopupData.LoadPopupsData() Failed to load show once popup data. Deleting key");
			PlayerPrefs.DeleteKey( "SHOW_ONCE" );
		}
	}
#endregion
	
#region save data
	public bool HasShownPopup( string popupName ){		
		if( alwaysShow && Debug.isDebugBuild ) {
			return false;
		}
		return popupsShown.Contains( popupName );
	}
	
	public void MarkPopupAsShown( string popupName ){
		if( !popupsShown.Contains( popupName ) ){
			popupsShown.Add( popupName );			
		}
	}	
#endregion
}
