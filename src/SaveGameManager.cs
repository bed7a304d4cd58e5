/*
 * Keeps one persistent object that hands out a player ID, a device ID and an authenticated flag to
 * listeners through static callbacks. Awake claims the static instance and sets deviceID from
 * md5.FingerPrint for a fixed value. It then runs OnAuthenticationChanged("Player 1"), which sets
 * playerID and fires the ID-changed and authentication events, and fires onAwakeEvent last. The
 * RegistrationHelper overloads add listeners, and once the instance exists they replay the awake
 * or authentication event to a late listener straight away. Every call goes through Trigger, which
 * passes (playerID, deviceID, authenticated).
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SaveGameManager : MonoBehaviour
{
	public const float cloudTimeOut = 60f;
	public const bool enableCloudTimeout = false;
	
	static SaveGameManager instance;

	public bool clearPlayerPrefsData;
	public bool disableTrigger;

	public static System.Action< string, string > onPlayerIDChangedEvent;

	public static System.Action< string, string, bool > onAwakeEvent;
	public static System.Action< string, string, bool > onAuthenticationChangedEvent;
	public static System.Action< string, string, bool > onLevelEndedEvent;
	public static System.Action< string, string, bool > onAchievementCompletedEvent;
	public static System.Action< string, string, bool > onRankIncreasedEvent;

	public static System.Action< string, string, bool > onStoreItemPurchasedEvent;
	public static System.Action< string, string, bool > onSaveStoreEvent;

	MD5.MD5 md5 = new MD5.MD5();

	public static string playerIDLegacy = string.Empty;
	static string playerID = string.Empty;
	static string deviceID = string.Empty;
	static bool authenticated = false;
	static bool debugSave = false;

	public static Dictionary< string, System.Action< string, string, bool > > onCloudSyncDocumentEvent = new Dictionary< string, System.Action< string, string, bool > >();
	public static Dictionary< string, System.Action< string, string, bool > > onCloudSyncKeyValueEvent = new Dictionary< string, System.Action< string, string, bool > >();
		
	public static bool InstanceExists()
	{
		return instance != null;
	}
	
	/// <summary>
	/// Because actionEvent is passed by ref, after the += it equals onPlayerIDChangedEvent when
	/// that field is the one passed in. In that case the new listener gets the current playerID and
	/// an empty old ID.
	/// </summary>
	public static void RegistrationHelper( ref System.Action< string, string > actionEvent, System.Action< string, string > action )
	{
		actionEvent += action;

		if (instance == null)
		{
			return;
		}

		if( authenticated &&
		    actionEvent == onPlayerIDChangedEvent )
		{
			action( playerID, string.Empty );
		}
	}

	/// <summary>
	/// The first listener for a key creates the entry, and later listeners are combined onto it.
	/// This overload does not replay anything.
	/// </summary>
	public static void RegistrationHelper( ref Dictionary< string, System.Action< string, string, bool > > actionEvents, string key, System.Action< string, string, bool > action )
	{
		if( actionEvents.ContainsKey( key ) == false )
		{
			actionEvents.Add( key, action );
		}
		else
		{
			actionEvents[ key ] += action;
		}
	}

	public static void RegistrationHelper( ref System.Action< string, string, bool > actionEvent, System.Action< string, string, bool > action )
	{
		actionEvent += action;

		if (instance == null)
		{
			return;
		}

		// The awake event is replayed whether or not the player is authenticated. The
		// authentication event is replayed only once authenticated is true.
		if( actionEvent == onAwakeEvent )
		{
			Trigger( action, false );
		}

		if( authenticated && 
	   		actionEvent == onAuthenticationChangedEvent )
		{
			Trigger( action, false );		
		}
	}

	/// <summary>
	/// If there is no instance, triggering is disabled, or the action is null, nothing is called
	/// and PlayerPrefs is not saved.
	/// </summary>
	public static void Trigger( System.Action< string, string, bool > action, bool writePlayerPrefs = false )
	{
		if (instance == null)
		{
			return;
		}

		if( instance.disableTrigger )
		{
			return;
		}

		if( action == null )
		{									
			return;
		}

		if( debugSave )
		{
			Debug.Log( "SaveGameManager.Trigger( action, writePlayerPrefs ) action: " + action + " writePlayerPrefs: " + writePlayerPrefs );
		}

		// For a multicast delegate, every listener runs with the same three values.
		action( playerID, deviceID, authenticated );
		
		if( writePlayerPrefs )
		{
			PlayerPrefs.Save();
		}
	}
	
	void OnApplicationQuit() 
	{
	}
	
	void OnDestroy()
	{
	}
	
	// initialize
	void Awake()
	{
		// A second manager logs a message and returns before it touches prefs or the static state.
		if (instance != null)
		{
			Debug.Log("SaveGameManager.Awake(): There are two SaveGameManagers!");
			return;
		}
		
		if( clearPlayerPrefsData )
		{		
			PlayerPrefs.DeleteAll();
		}

		instance = this;
		
		// Keeps the manager and its static state alive across scene loads.
		DontDestroyOnLoad(gameObject);
		
		// create device id
				
		md5.Value = "not_used";		
		deviceID = md5.FingerPrint;
				
		// This runs before onAwakeEvent fires, so authentication and ID-changed listeners hear
		// first.
		OnAuthenticationChanged( "Player 1" ); // use this approach in case social network autantication fails

		if( debugSave )
		{
			Debug.Log( "SaveGameManager.Awake()");
		}
		
		Trigger( onAwakeEvent, false );
	}
		
	void OnDisable()
	{
	}
	
	// Apple developers must declare the application for the usage for iCloud and get entitlement
	// entitlement defines the container on the iCloud
	void OnEntitlementsMissing()
	{
		Debug.LogError("SaveGameManager.OnEntitlementsMissing() iCloud entitlements missing. iCloud will not be available.");
	}
	
	// there was changes in the iCloud data container; the listeners registered for the changed keys are triggered
	void OnKeyValueStoreDidChange(List<object> changedKeys)
	{
		// Each key object is turned into a string so it can be matched against the dictionary
		// keys.
		string[] keys = changedKeys.ConvertAll( key => Convert.ToString( key ) ).ToArray();

		if( debugSave )
		{
			string keysExamined = "SaveGameManager.OnKeyValueStoreDidChange(): keys: ";

			for( int i = 0; i < keys.Length; i++ )
			{
				keysExamined += keys[ i ] + ", ";
			}

			Debug.Log( keysExamined );
		}
		
		// Only keys that have a registered listener trigger anything. Other changed keys are
		// ignored.
		for (int i = 0; i < keys.Length; i++)
		{
			if( onCloudSyncKeyValueEvent.ContainsKey( keys[ i ] ) )
			{			
				Trigger( onCloudSyncKeyValueEvent[ keys[ i ] ], false );					
			}
		}
	}
	
	/// <summary>
	/// Returns true for every input.
	/// </summary>
	public static bool FileReadyToRead( string saveFileName, bool debugSave )
	{
		return true;
	}
			
	void OnAuthenticationChanged( string newPlayerIdentifier )
	{
		if( debugSave )
		{
			Debug.Log ( "SaveGameManager.OnAuthenticationChanged( string newPlayerIdentifier ) " + newPlayerIdentifier );
		}

		authenticated = true;

		md5.Value = newPlayerIdentifier;	

		// The old ID is captured before it is overwritten so listeners get both values. On the
		// first call the old ID is empty.
		string oldPlayerID = playerID;
		// playerID keeps only the first 8 characters of the fingerprint. playerIDLegacy below
		// keeps the whole fingerprint.
		playerID = md5.FingerPrint.Substring(0, 8);

		if( newPlayerIdentifier == string.Empty )
		{
			playerIDLegacy = string.Empty;
		}
		else
		{
			playerIDLegacy = md5.FingerPrint;
		}

		if( onPlayerIDChangedEvent != null )
		{
			onPlayerIDChangedEvent( playerID, oldPlayerID );
		}

		Trigger( onAuthenticationChangedEvent, false );
	}
}
