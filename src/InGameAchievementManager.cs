/*
 * Tracks the in-game achievements found on this object's children and turns gameplay reports into
 * progress, completions, coin rewards, notifications and a per-player save file. Callers use
 * static methods that forward to the instance set in Awake. ReportAchievement and
 * ActivateAchievement only queue entries, and Update drains that queue once a load attempt has
 * marked the data valid, so reports made before loading wait in the queue. Start builds the ID and
 * event lookups and hooks Save and Load into SaveGameManager events, and PlayerIDChanged sets the
 * file name those handlers need before they do anything. Saved data is a tagged binary stream
 * wrapped with a CRC, and loading replays it into the achievements before PostLoad recounts
 * completions and claims coins.
 */
using UnityEngine;
using System.IO;
using CloudSaveFile;
using System;
using System.Collections.Generic;

public class InGameAchievementManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake to run; every static entry point checks it and returns early,
    /// null or a fallback while it is null.
    /// </summary>
    private static InGameAchievementManager inGameAchievementManageInstance = null;

    /// <summary>
    /// Tags written into the save stream ahead of each section: the mini goal data, each
    /// achievement record (followed by its ID string), and the end marker; LoadMerge switches on
    /// them to know what comes next.
    /// </summary>
    const string ID_ACHIEVEMENT_ID = "ID_ACHIEVEMENT_ID";
    const string ID_MINI_GOAL_MANAGER = "ID_MINI_GOAL_MANAGER";
    const string ID_ACHIEVEMENT_MANAGER_END = "ID_ACHIEVEMENT_MANAGER_END";

    /// <summary>
    /// Filled from child components in Start and sorted by GameObject name, so Save writes records
    /// in the same order each time.
    /// </summary>
    private InGameAchievement[] achievements = null;
    /// <summary>
    /// Keyed by achievementID; when two achievements share an ID only the first one found is stored
    /// here.
    /// </summary>
    private Dictionary<string, InGameAchievement> achievementsMap = null;
    /// <summary>
    /// Maps an event ID to every achievement that should receive reports sent under it: the
    /// achievement with that ID plus any achievement that lists it among its piggyback
    /// achievements.
    /// </summary>
    private Dictionary<string, List<InGameAchievement>> achievementsEventIDMap = null;

    /// <summary>
    /// Stays false until LoadMerge has either found a save file or confirmed there is none; until
    /// then Update leaves queued reports in the list.
    /// </summary>
    private bool validAchievementData = false;

    /// <summary>
    /// Inspector toggle; when set in the editor, Update wipes all progress, asks for the save file
    /// to be deleted, and clears the flag again.
    /// </summary>
    public bool clearAchievementData = false;

    /// <summary>
    /// Tag name Awake passes to CachedUniqueTagObjectMap to find the object holding the
    /// NotificationManager.
    /// </summary>
    public string achievementNotificationName = "Notifications";

    /// <summary>
    /// One queued request; Report entries carry a progress value, while ActivateAchievement queues
    /// its entries with a value of 0 that is never read.
    /// </summary>
    private struct AchievementReport
    {
        public enum Type
        {
            Report,
            Activate,
            Reset
        };

        public AchievementReport( Type _type, string newId, float newValue )
        {
            id = newId;
            value = newValue;
            type = _type;
        }

        public string id;
        public float value;
        public Type type;
    };

    /// <summary>
    /// Filled by the static report calls and emptied at the end of each Update that runs while the
    /// data is valid; entries added while Update walks it, such as the completionist and
    /// accomplished follow-ups, are still handled in that same pass because the loop rereads Count.
    /// </summary>
    private List<AchievementReport> achievementReports = new List<AchievementReport>( 8 );

    [System.Serializable]
    public class AchievementDifficultySettings
    {
        public int coins;
        public int miniCoins;
        public int miniGoalXP;

        public AchievementDifficultySettings( AchievementDisplayIcon[] _greyDisplayIcons,
            AchievementDisplayIcon[] _displayIcons, InGameAchievement.AchievementDifficulty _difficulty, int _coins, 
            int _miniCoins, int _miniGoalXP, Texture _backgroundTexture )
        {
            greyDisplayIcons = _greyDisplayIcons;
            displayIcons = _displayIcons;
            difficulty = _difficulty;
            coins = _coins;
            miniCoins = _miniCoins;
            miniGoalXP = _miniGoalXP;
            backgroundTexture = _backgroundTexture;
        }

        public InGameAchievement.AchievementDifficulty difficulty;
        public AchievementDisplayIcon[] displayIcons;
        public AchievementDisplayIcon[] greyDisplayIcons;
        public Texture backgroundTexture;
    };

    [System.Serializable]
    public class AchievementDisplayIcon
    {
        public InGameAchievement.AchievementCategory category;
        public string iconAsset = "";

        private Texture icon = null;
        public Texture Icon
        {
            get
            {
                if (icon == null)
                {
                    icon = Resources.Load( iconAsset ) as Texture;
                }
                return icon;
            }
        }

        private Material iconMaterial = null;
        public Material IconMaterial
        {
            get
            {
                if ( iconMaterial == null )
                {
                    // The material asset path is the icon path with "Material" appended, so an
                    // iconAsset of "Icons/Star" loads "Icons/StarMaterial".
                    iconMaterial = Resources.Load( iconAsset + "Material" ) as Material;
                }
                return iconMaterial;
            }
        }
    }

    /// <summary>
    /// Filled in the inspector and searched in order; the first entry whose difficulty matches is
    /// used.
    /// </summary>
    public AchievementDifficultySettings[] achievementDifficultySettings;

    private NotificationManager notificationManager = null;

    /// <summary>
    /// Used by Start, Save, LoadMerge, ClearAchievementData and the mini goal lookups without a
    /// null check, so it has to be assigned.
    /// </summary>
    public InGameAchievementMiniGoalManager miniGoalManager;

    /// <summary>
    /// Fallback used when no instance exists or no configured entry matches: Bronze difficulty,
    /// zero coins, zero mini coins, zero XP, and no icons or background.
    /// </summary>
    static AchievementDifficultySettings defaultAchievementDifficultySettings = new AchievementDifficultySettings( null, null, InGameAchievement.AchievementDifficulty.Bronze, 0, 0, 0, null );

    /// <summary>
    /// Static, but it reads the instance's settings array, so it is only meaningful after Awake has
    /// set the instance; Start calls it once for each achievement it adds to achievementsMap.
    /// </summary>
    static AchievementDifficultySettings GetAchievementDifficultySettings( InGameAchievement.AchievementDifficulty _difficulty )
    {
        if ( inGameAchievementManageInstance == null )
        {
            return defaultAchievementDifficultySettings;
        }
        for (int i = 0; i < inGameAchievementManageInstance.achievementDifficultySettings.Length; i++)
        {
            if ( inGameAchievementManageInstance.achievementDifficultySettings[ i ].difficulty == _difficulty )
            {
                return inGameAchievementManageInstance.achievementDifficultySettings[ i ];
            }
        }
        return defaultAchievementDifficultySettings;
    }

    /// <summary>
    /// Static hooks raised after a load attempt, after a full reset, and at the end of any Update
    /// in which at least one achievement completed.
    /// </summary>
    public static System.Action onAchievementDataLoaded;
    public static System.Action onAchievementsReset;
    public static System.Action onAchievementCompleted;
    public static bool InstanceExists()
    {
        return inGameAchievementManageInstance != null;
    }
    public static InGameAchievementManager GetInstance()
    {
        return inGameAchievementManageInstance;
    }

    /// <summary>
    /// Creates the list on the first use of an event ID; an achievement whose piggyback list
    /// repeats its own ID, or any ID twice, ends up in that list more than once.
    /// </summary>
    void AddToEventMap( string eventID, InGameAchievement achievement )
    {
        if ( !achievementsEventIDMap.ContainsKey( eventID ) )
        {
            achievementsEventIDMap.Add( eventID, new List<InGameAchievement>() );
        }
                                
        achievementsEventIDMap[ eventID ].Add( achievement );
    }

    void Awake()
    {
        if ( inGameAchievementManageInstance == null )
        {
            inGameAchievementManageInstance = this;
            // Only the instance that becomes the singleton looks up its notification manager,
            // which ProcessAchievementReport uses to announce each new completion.
            notificationManager = CachedUniqueTagObjectMap.GetObject( achievementNotificationName ).GetComponent<NotificationManager>();
            if ( debugAchievements && notificationManager == null )
            {
                Debug.LogError( "InGameAchievementManager: notificationManager == null" );
            }

            // Store data can arrive after achievements are loaded, so PostLoad is run again then
            // to recount completions and claim coins.
            Store.onStoreDataLoaded +=OnStoreDataLoaded;
        }
    }

    /// <summary>
    /// Running completion counts, zeroed by PostLoad and raised by one for each new completion;
    /// they are sent as cumulative values under the "completionist" and "accomplished" IDs.
    /// </summary>
    private int bigCompleted = 0;
    private int miniCompleted = 0;
    /// <summary>
    /// CRC of the data last written or applied; Save updates it by ref, and LoadMerge compares
    /// against it so a file whose contents were already applied is not read again.
    /// </summary>
    ulong loadedCRC = 0;
    bool debugSave = false;

    public void Start()
    {
        // Collects InGameAchievement components from this object and its children, which makes the
        // hierarchy the list of achievements.
        achievements = GetComponentsInChildren<InGameAchievement>();

        List<InGameAchievement> temp = new List<InGameAchievement>();
        temp.AddRange( achievements );

        // Orders by GameObject name, not by achievementID.
        temp.Sort( delegate( InGameAchievement achievement1, InGameAchievement achievement2 )
        {
            return achievement1.name.CompareTo( achievement2.name );
        } );

        achievements = temp.ToArray();
     
        achievementsMap = new Dictionary<string, InGameAchievement>( temp.Count );
        for ( int i = 0; i < achievements.Length; i++ )
        {
            // A duplicate ID is logged and left out of achievementsMap, so it never gets settings,
            // but the loop below still adds it to the event map.
            if (achievementsMap.ContainsKey( achievements[ i ].achievementID ) )
            {
                Debug.LogError( "InGameAchievementManager: Two achievements have the same achievementID " + achievements[ i ].achievementID );
            }
            else
            {
                achievementsMap.Add( achievements[ i ].achievementID, achievements[ i ] );
                achievements[ i ].SetSettings( GetAchievementDifficultySettings( achievements[ i ].difficulty ) );
            }
        }

        achievementsEventIDMap = new Dictionary<string, List<InGameAchievement>>(temp.Count);
        for (int i = 0; i < achievements.Length; i++)
        {
            // Every achievement receives reports sent under its own ID.
            AddToEventMap( achievements[ i ].achievementID, achievements[ i ] );

            if ( achievements[ i ].piggybackAchievements != null )
            {
                for ( int j = 0; j < achievements[ i ].piggybackAchievements.Length; j++ )
                {
                    // A piggyback achievement's ID also feeds its host: if A lists B as a
                    // piggyback, a report for B reaches both B and A.
                    AddToEventMap( achievements[ i ].piggybackAchievements[ j ].achievementID, achievements[ i ] );
                }
            }
        }

        // The mini goal manager gets the sorted array, the same one Save and PostLoad walk.
        miniGoalManager.Initialise( achievements );

        // Save and Load handlers return at once until PlayerIDChanged has set
        // authenticatedFileName, so the player ID event has to arrive before they do any work.
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onPlayerIDChangedEvent, PlayerIDChanged);
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onAuthenticationChangedEvent, Load);
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onLevelEndedEvent, Save);
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onRankIncreasedEvent, Save);
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onAchievementCompletedEvent, Save);
    }

    /// <summary>
    /// Removes each handler this component added; the cloud sync handler is keyed by file name, so
    /// it is only removed when a file name has been set.
    /// </summary>
    void OnDestroy()
    {
        Store.onStoreDataLoaded -= OnStoreDataLoaded;
        SaveGameManager.onPlayerIDChangedEvent -= PlayerIDChanged;
        SaveGameManager.onAuthenticationChangedEvent -= Load;

        if ( authenticatedFileName != string.Empty )
        {
            if (SaveGameManager.onCloudSyncDocumentEvent.ContainsKey(authenticatedFileName))
            {
                SaveGameManager.onCloudSyncDocumentEvent[authenticatedFileName] -= LoadMerge;
            }
        }

        SaveGameManager.onLevelEndedEvent -= Save;
        SaveGameManager.onRankIncreasedEvent -= Save;
        SaveGameManager.onAchievementCompletedEvent -= Save;
    }

    /// <summary>
    /// Resets only achievements that are not yet complete; completed ones keep their state whatever
    /// the completion type.
    /// </summary>
    public static void ResetType( InGameAchievement.CompletionType type )
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance != null )
        {
            if ( InGameAchievementManager.inGameAchievementManageInstance.achievements != null )
            {
                for ( int i = 0; i < InGameAchievementManager.inGameAchievementManageInstance.achievements.Length; i++ )
                {
                    InGameAchievement achievement = InGameAchievementManager.inGameAchievementManageInstance.achievements[ i ];

                    if ( !achievement.IsComplete() )
                    {
                        achievement.Reset( type );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the incomplete achievements in the event list for this ID, which includes any host
    /// achievements that list it as a piggyback, not only the achievement with this ID.
    /// </summary>
    public static void ResetAchievement( string achievementID )
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null || InGameAchievementManager.inGameAchievementManageInstance.achievementsEventIDMap == null )
        {
            return;
        }

        if ( InGameAchievementManager.inGameAchievementManageInstance.achievementsEventIDMap.ContainsKey( achievementID ) )
        {
            List<InGameAchievement> achievementsEventList = InGameAchievementManager.inGameAchievementManageInstance.achievementsEventIDMap[ achievementID ];

            for ( int i = 0; i < achievementsEventList.Count; i++ )
            {
                InGameAchievement achievement = achievementsEventList[ i ];
                if ( !achievement.IsComplete() )
                {
                    achievement.Reset( true, false );
                }
            }

            // Remove any reports. This means that this method can be called from within the ProcessAchievementReport loop
            // without reporting the achievement. This is used for extra achievement that piggyback others, we don't want the originating achievement
            // to also complete, only it's piggyback.
            for ( int i = InGameAchievementManager.inGameAchievementManageInstance.achievementReports.Count - 1; i >= 0; i-- )
            {
                if ( InGameAchievementManager.inGameAchievementManageInstance.achievementReports[ i ].id == achievementID )
                {
                    InGameAchievementManager.inGameAchievementManageInstance.achievementReports.RemoveAt( i );
                }
            }
        }
    }

    /// <summary>
    /// Wipes the progress held in memory first, then hands DeleteSaveData to
    /// SaveGameManager.Trigger.
    /// </summary>
    public static void ResetAllClearSaveData()
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            return;
        }

        InGameAchievementManager.inGameAchievementManageInstance.ClearAchievementData();
        SaveGameManager.Trigger(InGameAchievementManager.inGameAchievementManageInstance.DeleteSaveData, false);
    }

    private static bool debugAchievements = false;

    /// <summary>
    /// Sets the reported flag directly; setting it to false makes ProcessAchievementReport send a
    /// completed big achievement to the leaderboard again the next time a report arrives under one
    /// of its event IDs.
    /// </summary>
    public static void SetAchievementReportSuccess( string id, bool success )
    {
        if ( debugAchievements )
        {
            Debug.LogError( "InGameAchievementManager.SetAchievementReportSuccess(): id = " + id + " success = " + success );
        }
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            if ( debugAchievements )
            {
                Debug.LogError( "InGameAchievementManager.SetAchievementReportSuccess(): inGameAchievementManageInstance == null" );  
            }
            return;
        }

        if ( InGameAchievementManager.inGameAchievementManageInstance.achievementsMap.ContainsKey( id ) )
        {
            InGameAchievement achievement = InGameAchievementManager.inGameAchievementManageInstance.achievementsMap[ id ];
            achievement.HasBeenReported = success;
        }
        else
        {
            if ( debugAchievements )
            {
                Debug.LogError( "InGameAchievementManager.SetAchievementReportSuccess(): achievementsMap does not contain key " + id );
            }
        }
    }

    /// <summary>
    /// Applies only to big achievements; a mini goal with a matching ID is left unchanged without
    /// any log.
    /// </summary>
    public static void SetAchievementProgress(string id, float progression, bool completed)
    {
        if ( debugAchievements )
        {
            Debug.LogError( "InGameAchievementManager.SetAchievementProgress(): id = " + id + " progression = " + progression + " completed = " + completed );
        }
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            if ( debugAchievements )
            {
                Debug.LogError( "InGameAchievementManager.SetAchievementProgress(): inGameAchievementManageInstance == null" );  
            }
            return;
        }

        if ( InGameAchievementManager.inGameAchievementManageInstance.achievementsMap.ContainsKey( id ) )
        {
            InGameAchievement achievement = InGameAchievementManager.inGameAchievementManageInstance.achievementsMap[ id ];

            if ( achievement.achievementType == InGameAchievement.AchievementType.BigAchievement )
            {
                achievement.SetProgress( progression, completed );
            }
        }
        else
        {
            if ( debugAchievements )
            {
                Debug.LogError( "InGameAchievementManager.SetAchievementProgress(): achievementsMap does not contain key " + id );
            }
        }
    }

    /// <summary>
    /// Passing no value counts a single occurrence, converted to 1.0 for the float overload.
    /// </summary>
    public static void ReportAchievement( string id, int value = 1 )
    {
        ReportAchievement( id, (float)value );
    }

    /// <summary>
    /// Only queues the report; whether the ID matches anything is checked later in
    /// ProcessAchievementReport, during Update.
    /// </summary>
    public static void ReportAchievement( string id, float value )
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            if ( debugAchievements )
            {
                Debug.LogError( "InGameAchievementManager.ReportAchievement(): inGameAchievementManageInstance == null" );  
            }
            return;
        }
        
        if ( debugAchievements )
        {
            Debug.Log("InGameAchievementManager.ReportAchievement(): reporting id: " + id );
        }
        InGameAchievementManager.inGameAchievementManageInstance.achievementReports.Add( new AchievementReport(
            AchievementReport.Type.Report, id, value ) );
    }

    /// <summary>
    /// Queued like a report so activation happens in Update, in order with the other queued
    /// entries.
    /// </summary>
    public static void ActivateAchievement( string id )
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            if ( debugAchievements )
            {
                Debug.LogError( "InGameAchievementManager.ReportAchievement(): inGameAchievementManageInstance == null" );  
            }
            return;
        }       

        InGameAchievementManager.inGameAchievementManageInstance.achievementReports.Add( new AchievementReport(
            AchievementReport.Type.Activate, id, 0 ) );
    }

    /// <summary>
    /// Runs immediately when called directly; an unknown ID is ignored without any log.
    /// </summary>
    public static void ProcessActivateAchievement( string id )
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            return;
        }

        if ( InGameAchievementManager.inGameAchievementManageInstance.achievementsMap.ContainsKey( id ) )
        {
            InGameAchievement achievement = InGameAchievementManager.inGameAchievementManageInstance.achievementsMap[ id ];

            achievement.Activate();
        }
    }

    /// <summary>
    /// Both mini goal calls forward to the mini goal manager and return null when there is no
    /// instance.
    /// </summary>
    public static InGameAchievement SwapMiniGoal(InGameAchievement achievement)
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            return null;
        }
        return InGameAchievementManager.inGameAchievementManageInstance.miniGoalManager.SwapGoal(achievement);
    }

    public static InGameAchievement[] GetActiveMiniGoals()
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            return null;
        }

        return InGameAchievementManager.inGameAchievementManageInstance.miniGoalManager.GetActiveMiniGoals();
    }

    /// <summary>
    /// Applies one report to every achievement listening for the event ID and returns true if any
    /// of them completed because of it, which tells Update to save.
    /// </summary>
    private bool ProcessAchievementReport( string eventID, float value )
    {
        bool save = false;
        if ( debugAchievements )
        {
            Debug.Log( "InGameAchievementManager.ProcessAchievementReport(): eventID = " + eventID + " value = " + value );  
        }
        if ( InGameAchievementManager.inGameAchievementManageInstance.achievementsEventIDMap.ContainsKey( eventID ) )
        {
            List<InGameAchievement> achievementsEventList = achievementsEventIDMap[ eventID ];

            for ( int i = 0; i < achievementsEventList.Count; i++ )
            {
                if ( debugAchievements )
                {
                    Debug.Log( "InGameAchievementManager.ProcessAchievementReport(): achievementsMap.ContainsKey( id )" );
                }
                InGameAchievement achievement = achievementsEventList[i];
                string id = achievement.achievementID;

                // Already-completed achievements ignore the value; a big achievement that is
                // complete but not yet flagged as reported is sent to the leaderboard again.
                if (achievement.IsComplete())
                {
                    if (debugAchievements)
                    {
                        Debug.Log("InGameAchievementManager.ProcessAchievementReport(): achievement.IsComplete()");
                    }

                    if (!achievement.HasBeenReported && achievement.achievementType == InGameAchievement.AchievementType.BigAchievement)
                    {
                        if (debugAchievements)
                        {
                            Debug.Log("InGameAchievementManager.ProcessAchievementReport(): !achievement.HasBeenReported");
                        }
                        achievement.HasBeenReported = true;
                        LeaderboardManager.ReportAchievement(id, achievement.GetOnlineCompletionPercentage(), false);

                    }
                }
                else
                {
                    // The report value is handed to the achievement, and its own rules decide
                    // whether this value completes it.
                    bool complete = achievement.CheckComplete(value);

                    if ( debugAchievements )
                    {
                        Debug.Log( "InGameAchievementManager.ProcessAchievementReport(): complete = " + complete );
                    }

                    if (complete)
                    {
                        save = true;

                        // Flagged as reported before the leaderboard call;
                        // SetAchievementReportSuccess can clear the flag later so that a later
                        // report sends it again.
                        achievement.HasBeenReported = true;
                        
                        if (achievement.achievementType == InGameAchievement.AchievementType.BigAchievement)
                        {
                            bigCompleted++;

                            LeaderboardManager.ReportAchievement(id, achievement.GetOnlineCompletionPercentage(), false);

                            // Queues a follow-up report with the new total, so a fourth big
                            // completion queues "completionist" with 4.0, and Update handles it
                            // later in the same pass.
                            ReportAchievement("completionist", ((float)bigCompleted));
                            AnalyticsManager.OnEventWithCustomParameter("Game_Event", string.Empty, "Achievement Complete", id);
                        }
                        else
                        {
                            miniCompleted++;
                            ReportAchievement("accomplished", ((float)miniCompleted));
                            AnalyticsManager.OnEventWithCustomParameter("Game_Event", string.Empty, "Objective Complete", id);
                        }
                        // Coins are keyed by achievement ID in the wallet, so an award already
                        // claimed, for example by PostLoad, is not paid twice.
                        if (!Wallet.ClaimedAward(id))
                        {
                            Wallet.AwardCoins(id, achievement.Coins);
                            achievement.CoinsAwarded();
                        }
                        notificationManager.ShowNotification( achievement );
                    }
                }
            }
        }
        else
        {
            if ( debugAchievements )
            {
                Debug.LogError( "InGameAchievementManager.ProcessAchievementReport(): !achievementsEventIDMap.ContainsKey( id ). id: " + eventID );
            }
        }

        // True as soon as any listening achievement completed in this call.
        return save;
    }

    /// <summary>
    /// Deletes the cloud file only for an authenticated player whose file name has been set;
    /// otherwise nothing happens.
    /// </summary>
    public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        if (playerIDAuthenticed == true)
        {
            if ( authenticatedFileName != string.Empty )
            {
                CloudFile.delete(authenticatedFileName);
            }
        }
    }

    /// <summary>
    /// Resets every achievement, then reruns PostLoad and the mini goal PostLoad so counts, the XP
    /// counter and the mini goals match the cleared state before listeners are told.
    /// </summary>
    public void ClearAchievementData()
    {
        if (achievements != null)
        {
            for ( int i = 0; i < achievements.Length; i++ )
            {
                achievements[i].Reset( true, true );
            }

            PostLoad();
            miniGoalManager.PostLoad( achievements );

            if ( onAchievementsReset != null )
            {
                onAchievementsReset();
            }
        }
    }

    /// <summary>
    /// Looks up by achievementID only; IDs used only as piggyback events are not found here.
    /// </summary>
    public static InGameAchievement GetAchievement(string achievementID)
    {
        if ( InGameAchievementManager.inGameAchievementManageInstance == null )
        {
            return null;
        }

        if (InGameAchievementManager.inGameAchievementManageInstance.achievementsMap.ContainsKey(achievementID))
        {
            return InGameAchievementManager.inGameAchievementManageInstance.achievementsMap[achievementID];
        }

        return null;
    }

    /// <summary>
    /// Returns the instance's own array, not a copy, so changes made through it affect the manager.
    /// </summary>
    public static InGameAchievement[] GetAchievements()
    {
        if (InGameAchievementManager.inGameAchievementManageInstance == null)
        {
            return null;
        }

        return InGameAchievementManager.inGameAchievementManageInstance.achievements;
    }
    
    /// <summary>
    /// The save file name is the player ID followed by this postfix, so player "p1" uses
    /// "p1achievements.save".
    /// </summary>
    private string saveFileNamePostFix = "achievements.save";
    private string authenticatedFileName = string.Empty;
    /// <summary>
    /// Builds the new file name, stops listening for cloud sync of the old file, and listens for
    /// the new one so a synced document is merged through LoadMerge.
    /// </summary>
    public void PlayerIDChanged(string newPlayerID, string oldPlayerID)
    {
        string oldFileName = authenticatedFileName;
        authenticatedFileName = newPlayerID + saveFileNamePostFix;
        if (oldFileName != string.Empty)
        {
            if (SaveGameManager.onCloudSyncDocumentEvent.ContainsKey(oldFileName))
            {
                SaveGameManager.onCloudSyncDocumentEvent[oldFileName] -= LoadMerge;
            }
        }

        SaveGameManager.RegistrationHelper(ref SaveGameManager.onCloudSyncDocumentEvent, authenticatedFileName, LoadMerge);
    }

    public void Save(string playerID, string deviceID, bool playerIDAuthenticed) 
    {
        // Nothing is written for an unauthenticated player or before PlayerIDChanged has run.
        if ((playerIDAuthenticed == false) || (authenticatedFileName == string.Empty))
        {
            return;
        }

        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

        // Layout: the mini goal tag and its data, then for each achievement the record tag, its ID
        // and its data, and finally the end tag; LoadMerge reads the same tags back.
        binaryWriter.Write( ID_MINI_GOAL_MANAGER );
        miniGoalManager.Write(ref binaryWriter);

        for (int i = 0; i < achievements.Length; i++)
        {
            binaryWriter.Write( ID_ACHIEVEMENT_ID );
            binaryWriter.Write(achievements[i].achievementID);
            achievements[i].Write(ref binaryWriter);
        }

        binaryWriter.Write( ID_ACHIEVEMENT_MANAGER_END );

        byte[] data = memoryStream.ToArray();
        // Wraps the bytes with a CRC and stores that CRC in loadedCRC, so loading the file that
        // was just written is recognised as unchanged.
        byte[] dataWithCRC = CRCCheckManager.CRCData(data, ref loadedCRC);
        if (debugSave)
        {
            Debug.Log("InGameAchievementManager.Save(): saving achievements data to " + authenticatedFileName);
        }
        
        // A failed write is logged and the in-memory state is kept.
        try
        {
            CloudFile.writeAllBytes(authenticatedFileName, dataWithCRC);
        }
        catch( System.Exception exception )
        {
            Debug.LogError(this.GetType().ToString() + ".Save(): Error saving achievements. " + exception.Message);
        }
    }

    public void Load(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        // Reached through the authentication event; passes mergeLoad as false, while the cloud
        // sync handler below passes true, and Read decides what that flag changes.
        LoadMerge(playerID, deviceID, playerIDAuthenticed, false);
    }

    public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        LoadMerge(playerID, deviceID, playerIDAuthenticed, true);
    }

    /// <summary>
    /// Reads the player's save file, checks its CRC, and replays each tagged section into the mini
    /// goal manager and the matching achievements.
    /// </summary>
    public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed, bool mergeLoad)
    {
        if ((playerIDAuthenticed == false) || (authenticatedFileName == string.Empty))
        {
            return;
        }

        if (debugSave)
        {
            Debug.Log("InGameAchievementManager.Load(): Attempting achievements load.");
        }

        // Loads only when SaveGameManager reports the file ready and the file exists; otherwise
        // the data is still marked valid so queued reports can run.
        bool canLoad = SaveGameManager.FileReadyToRead(authenticatedFileName, debugSave);
        if (canLoad && CloudFile.exists(authenticatedFileName))
        {
            // Marked valid before reading, so reports are processed even if the read below fails.
            validAchievementData = true;

            try
            {
                if (debugSave)
                {
                    Debug.Log("InGameAchievementManager.Load(): Loading data...");
                }
                byte[] data = CloudFile.readAllBytes(authenticatedFileName);
                // A null read returns here without raising onAchievementDataLoaded.
                if (data == null)
                {
                    if (debugSave)
                    {
                        Debug.Log(this.GetType().ToString() + "InGameAchievementManager.Load(): No achievement data to load. " + authenticatedFileName);
                    }
                    return;
                }
                MemoryStream memoryStream = new MemoryStream( data );
                BinaryReader binaryReader = new BinaryReader(memoryStream);

                ulong crc = 0;
                bool validCRC = CRCCheckManager.CheckCRCValid(ref binaryReader, data, ref crc);

                // Only a valid CRC that differs from the last written or loaded one is applied, so
                // rereading an unchanged file does nothing.
                bool updateSaveGameData = validCRC && ( loadedCRC != crc );

                if ( updateSaveGameData )
                {
                    // Recorded before parsing, so the same data is not applied twice.
                    loadedCRC = crc;

                    bool loadData = true;

                    while ( loadData )
                    {
                         string strRead = binaryReader.ReadString();

                         // A tag that matches no case is skipped and the next string is read as
                         // the following tag.
                         switch (strRead){
                         case ID_MINI_GOAL_MANAGER:
                         {
                             miniGoalManager.Read(ref binaryReader);
                             break;
                         }
                         case ID_ACHIEVEMENT_ID:
                         {
                            string achievementId = binaryReader.ReadString();

                            if ( achievementsMap.ContainsKey( achievementId ) )
                            {
                                 // An ID with no achievement in achievementsMap is still passed to
                                 // Read, with null in place of the achievement.
                                 InGameAchievement.Read(achievementsMap[ achievementId ], ref binaryReader, mergeLoad);
                            }
                            else
                            {
                                 InGameAchievement.Read(null, ref binaryReader, mergeLoad);
                            }

                            break;
                        }
                        case ID_ACHIEVEMENT_MANAGER_END:
                        // An empty string also ends the loop, like the end tag.
                        case "":
                        {
                            loadData = false;
                            break;
                        }
                        }
                    }

                    // Once every record is read, completions are recounted and the mini goals
                    // rebuilt from the loaded state.
                    PostLoad();
                    miniGoalManager.PostLoad( achievements );

                    // Asks for the player's online achievement state after applying local data.
                    LeaderboardManager.RetrieveOnlineAchievementsForPlayer();
                    
                    if (debugSave)
                    {
                        Debug.Log("InGameAchievementManager.Load(): Data Read Successfully!");
                    }
                }
                else
                {
                    if ( loadedCRC == crc )
                    {
                        if (debugSave)
                        {
                            Debug.Log("InGameAchievementManager.Load(): Hack crc check match. Data already loaded.");
                        }
                    }
                    else
                    {
                        if (debugSave)
                        {
                            Debug.Log("InGameAchievementManager.Load(): CRC invalid for achievements data.");
                        }
                    }
                }
            }
            catch( IOException e )
            {
                Debug.Log( "InGameAchievementManager.Load(): Something went wrong reading achievements data! " + e.Message );
            }

            // Raised whenever the file existed and was not null, whether the data was applied,
            // already loaded, had a bad CRC or failed to read.
            SendDataLoadedMessage();
        }//save file exists
        else
        {
            if (debugSave)
            {
                Debug.Log("InGameAchievementManager.Load(): No achevement data to load.");
            }
            validAchievementData = true; // If there is no data to load it doesn't have to be blocked. We can still save at least.

            
            return;
        }//no save file exists
    }

    /// <summary>
    /// Rebuilds derived state from each achievement's completion flag: the XP counter, the
    /// completion totals and their follow-up reports, and any coins not yet claimed.
    /// </summary>
    public void PostLoad()
    {
        if ( achievements == null )
        {
            // Data hasn't loaded yet
            return;
        }

        // The XP counter is set to 0 and rebuilt from the XPGain of completed mini goals; if the
        // tagged object is missing, XP is skipped.
        GameObject xpCounterObj = CachedUniqueTagObjectMap.GetObject( "XPCounter" );
        StatCounter xpCounter = null;
        if (xpCounterObj != null)
        {
            xpCounter = xpCounterObj.GetComponent<StatCounter>();
            xpCounter.Count = 0;
        }
        
        // Counts restart at zero because every completed achievement is counted again below.
        miniCompleted = 0;
        bigCompleted = 0;

        for(int i = 0; i < achievements.Length; i++)
        {
            bool claim = false;
            if (achievements[i].IsComplete())
            {
                // award xp for completion
                if (achievements[i].achievementType == InGameAchievement.AchievementType.MiniGoal)
                {
                    miniCompleted++;
                    // One follow-up report is queued for each completed achievement, with the
                    // running total: three completed mini goals queue "accomplished" with 1, 2 and
                    // 3.
                    ReportAchievement("accomplished", ((float)miniCompleted));
                    if (xpCounter != null)
                    {
                        xpCounter.Count = xpCounter.Count + achievements[i].XPGain;
                    }
                }
                else
                {
                    bigCompleted++;
                    ReportAchievement("completionist", ((float)bigCompleted));
                }

                // Coins for completions not yet in the wallet are awarded with false as the extra
                // argument, and the wallet is saved right after each award.
                if (!Wallet.ClaimedAward(achievements[i].achievementID))
                {
                    claim = true;        
                    Wallet.AwardCoins(achievements[i].achievementID, achievements[i].Coins, false);
                }
            }
            if (claim)
            {
                Wallet.SaveWallet();
            }
        }
    }

    /// <summary>
    /// Raises onAchievementDataLoaded if anything is subscribed.
    /// </summary>
    public void SendDataLoadedMessage()
    {
        if ( onAchievementDataLoaded != null )
        {
            onAchievementDataLoaded();
        }
    }

    void Update()
    {
        // Editor-only reset driven by the inspector toggle; it runs even before the data is valid.
        if ( clearAchievementData && Application.isEditor )
        {
            ClearAchievementData();
            SaveGameManager.Trigger(DeleteSaveData, false);

            clearAchievementData = false;
        }
        // Reports wait in the queue until a load attempt has run for an authenticated player with
        // a file name.
        if ( validAchievementData )
        {
            bool save = false;

            // Count is reread each pass, so follow-up reports queued by ProcessAchievementReport
            // in this loop are processed before the list is cleared.
            for ( int i = 0; i < achievementReports.Count; i++ )
            {
                if ( debugAchievements )
                {
                    Debug.Log( "ProcessAchievementReport: " + achievementReports[ i ].id );
                }
                switch ( achievementReports[ i ].type )
                {
                    case AchievementReport.Type.Report:
                    {
                         bool ret = ProcessAchievementReport( achievementReports[ i ].id, achievementReports[ i ].value );

                         // Any completion in the pass marks the frame for saving; later reports
                         // cannot clear it.
                         if (ret == true)
                         {
                             save = ret;
                         }
                         break;
                    }

                    case AchievementReport.Type.Activate:
                    {
                        ProcessActivateAchievement( achievementReports[ i ].id );
                        break;
                    }
                }
            }
            // Cleared only after the loop, so every entry in the list, including ones added during
            // the loop, is dropped.
            achievementReports.Clear();

            if (save == true)
            {
                // onAchievementCompletedEvent has Save registered in Start, so a completion writes
                // the save file before listeners are told.
                SaveGameManager.Trigger(SaveGameManager.onAchievementCompletedEvent, false);
                if ( onAchievementCompleted != null )
                {
                    onAchievementCompleted();
                }
            }
        }
    }

    /// <summary>
    /// Handler for Store.onStoreDataLoaded, subscribed in Awake.
    /// </summary>
    public void OnStoreDataLoaded()
    {
        // reevaluate achievements incase mini goals are available
        PostLoad( );
    }
}
