/*
 * Decides when to show a rate-this-app menu and keeps that decision state in a CRC-checked cloud
 * save file. The first instance registers Load with the save manager's cloud-sync table and, in
 * Initialise, loads, counts a run, records the first-run hour and adjusts the state when the
 * version string changes, then saves. CheckShouldPrompt weighs run count, hours since first run,
 * levels completed and the reminder interval, and opens the menu itself; the static wrappers for
 * rate now, remind later, never and rated each update rateState and save. Save writes tagged
 * records that Load reads back in any order until the end tag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using CloudSaveFile;

public class ReviewApp : MonoBehaviour
{
    /// <summary>
    /// Saved by name through ToString and read back with Enum.Parse, so renaming a member makes
    /// older saves fail to parse and fall into Load's catch block.
    /// </summary>
    private enum RateState
    {
        VersionNotYetRated ,
        RatedThisVersion ,
        RemindMeLater ,
        NeverRemindMe ,
    }
    public int minRunsToPrompt = 3;
    public float minHoursToPrompt = 71f;
    public int levelsPlayedThreshold = 30;
    public float hoursBetweenRatingReminder = 23f;
    public UIMenu rateItMenu;
    public UIMenuManager uiManager;
    /// <summary>
    /// Tags written before each value in the save stream; Load switches on the same strings, so
    /// both methods must agree.
    /// </summary>
    private const string ID_LAST_VERSION = "ID_LAST_VERSION";
    private const string ID_RATED_VERSIONS = "ID_RATED_VERSIONS";
    private const string ID_RATE_STATE = "ID_RATE_STATE";
    private const string ID_RATE_FIRST_HOUR = "ID_RATE_FIRST_HOUR";
    private const string ID_RATE_LAST_PROMPTED_HOUR = "ID_RATE_LAST_PROMPTED_HOUR";
    private const string ID_RATE_TOTAL_RUNS = "ID_RATE_TOTAL_RUNS";
    private const string ID_RATE_LEVELS_COMPLETED = "ID_RATE_LEVELS_COMPLETED";
    private const string ID_REVIEW_APP_END = "ID_REVIEW_APP_END";
    private const string saveFileName = "review.save";
    private string lastVersion = "notSet";
    private List<string> ratedVersions = new List<string>(10);
    private RateState rateState;
    /// <summary>
    /// Hours are counted from launchDate by GetCurrentHour; a firstRanHour of 0 means it has not
    /// been set yet.
    /// </summary>
    float firstRanHour;
    float lastPromptedHour;
    int levelsCompletedSincePrompt;
    int totalRuns;
    bool testRate = false;
    UIMenu returnMenu;
    static ReviewApp instance;
    private bool debugSave = false;
    private ulong loadedCRC;
    public static System.DateTime launchDate = new System.DateTime(2011, 11, 11);
    /// <summary>
    /// Set once Load has seen either a file or no file; until then CheckShouldPrompt refuses.
    /// </summary>
    private bool loaded ;
    private void Awake()
    {
        if (instance != null)
        {
            return;
        }
        instance = this;
        // Registered under the REVIEW key so cloud sync can call Load; OnDestroy unsubscribes from
        // the same key.
        SaveGameManager.RegistrationHelper(ref SaveGameManager.onCloudSyncKeyValueEvent, "REVIEW", Load);
        this.Initialise();
    }
    private void OnDestroy()
    {
        SaveGameManager.onCloudSyncKeyValueEvent["REVIEW"] -= Load;
    }
    private void Initialise()
    {
        // Load is requested before the counters change and Save after, around the run count and
        // version update.
        SaveGameManager.Trigger(Load);
        totalRuns++;
        if (firstRanHour == 0.0f)
        {
            firstRanHour = GetCurrentHour();
        }
        string version = GetVersion();
        // A new version restarts the reminder clock; a version already rated counts as rated
        // again, a pending remind-later becomes not-yet-rated, and other states carry over.
        if (lastVersion != version)
        {
            lastVersion = version;
            lastPromptedHour = GetCurrentHour();
            if (ratedVersions.Contains(version))
            {
                rateState = RateState.RatedThisVersion;
            }
            else if (rateState == RateState.RemindMeLater)
            {
                rateState = RateState.VersionNotYetRated;
            }
        }

        SaveGameManager.Trigger(Save);

        // Test mode shrinks every threshold so the prompt appears within minutes.
        if (testRate == true)
        {
            minRunsToPrompt = 3;
            levelsPlayedThreshold = 5;
            minHoursToPrompt = 0.05f;
            hoursBetweenRatingReminder = 0.05f;
        }
    }
    public static void LevelCompletedStatic()
    {
        if (instance != null)
        {
            instance.LevelCompleted();
        }
    }

    public void LevelCompleted()
    {
        levelsCompletedSincePrompt++;
    }
    private float GetCurrentHour()
    {
        // Hours since launchDate in local time as a float; a day and a half later gives 36.
        System.TimeSpan span = System.DateTime.Now - launchDate;
        return (float)span.TotalHours;
    }

    private string GetVersion()
    {
        // Only Google Play, Amazon and the Steam bundle get a version; the bundle check runs last,
        // so it wins, and other platforms return an empty string.
        string version = "";

		if (Platforms.platform == Platform.GooglePlay) {
			version = "1.1.1";
		}

		if (Platforms.platform == Platform.Amazon) {
			version = "1.1.1";
		}

        if (Contents.content == Content.GreenLightBundle)
        {
            // return 1.0.0 for Steam
            version = "1.0.0";
        }

        return version;
    }

    private string GetRateURL()
    {
        // Platform checks follow the bundle check, so on those platforms their store link replaces
        // the Steam one; elsewhere the result stays empty.
        string url = "";

        if (Contents.content == Content.GreenLightBundle)
        {
            url = "http://steamcommunity.com/sharedfiles/filedetails/?id=92569681";
        }

        if (Platforms.platform == Platform.GooglePlay)
            url = "market://details?id=com.example.asmajormayhem";

		if (Platforms.platform == Platform.Amazon)
			url = "http://www.amazon.com/gp/mas/dl/android?p=com.example.asmajormayhem/";

        return url;
    }

    public static bool CheckShouldPromptStatic()
    {
        if (instance != null)
            return instance.CheckShouldPrompt();

        return false;
    }

    public bool CheckShouldPrompt()
    {
        // No prompt before Load has finished at least once.
        if (loaded == false)
            return false;

        if (Platforms.platform == Platform.GooglePlay || Platforms.platform == Platform.iOS
            || Platforms.platform == Platform.Amazon || Platforms.platform == Platform.WinMetro)
        {
            if (rateState == RateState.RatedThisVersion)
                return false;

            if (rateState == RateState.NeverRemindMe)
                return false;

            float currentHour = GetCurrentHour();

            // Must have ran enough times, and enough time since first run
            if (currentHour - firstRanHour < minHoursToPrompt || totalRuns < minRunsToPrompt)
            {
                // Or completed enough levels
                if (levelsCompletedSincePrompt < levelsPlayedThreshold)
                    return false;
            }

            // Remind me state & time & levels since last prompt, don't nag too early
            if (rateState == RateState.RemindMeLater && currentHour - lastPromptedHour < hoursBetweenRatingReminder
            && levelsCompletedSincePrompt < levelsPlayedThreshold)
                return false;

            // The check itself opens the menu, so a true result means the prompt is already
            // showing and the level count is reset.
            ShowRateItPrompt();
            return true;
        }

        return false;
    }

    public static void NeverPromptRateAgainStatic()
    {
        if (instance != null)
        {
            instance.NeverPromptRateAgain();
        }
    }

    public void NeverPromptRateAgain()
    {
        rateState = RateState.NeverRemindMe;
        TriggerAnalyticsEvent("Click", "Rate Never");
        SaveGameManager.Trigger(Save);
    }

    public static void RatedStatic()
    {
        if (instance != null)
            instance.Rated();
    }

    public void Rated()
    {
        // Marks the state rated and records the version so a later run of the same version stays
        // quiet.
        rateState = RateState.RatedThisVersion;

        string version = GetVersion();
        if (!ratedVersions.Contains(version))
            ratedVersions.Add(version);

        SaveGameManager.Trigger(Save);
    }

    void TriggerAnalyticsEvent(string eventName, string eventDetail)
    {
        string screen = string.Empty;

        if (returnMenu != null && rateItMenu != null)
        {
        }
        else
        {
            UIMenuManager manager = UIMenuManager.GetInstance();
            if (manager != null)
            {
                UIMenu currentMenu = manager.GetCurrentMenu();
                if (currentMenu != null)
                {
                }
            }
        }

        AnalyticsManager.OnEventWithCustomParameter(eventName, "", eventDetail, screen);
    }

    public static void RemindMeLaterStatic()
    {
        if (instance != null)
            instance.RemindMeLater();
    }

    public void RemindMeLater()
    {
        lastPromptedHour = GetCurrentHour();

        rateState = RateState.RemindMeLater;
        TriggerAnalyticsEvent("Click", "Rate Remind");

        SaveGameManager.Trigger(Save);
    }

    public void ShowRateItPrompt()
    {
        if (Platforms.platform == Platform.GooglePlay || Platforms.platform == Platform.iOS
            || Platforms.platform == Platform.Amazon || Platforms.platform == Platform.WinMetro)
        {
            // Remembers the menu to return to, restarts the reminder clock and zeroes the level
            // count before switching to the rate menu.
            returnMenu = uiManager.GetCurrentMenu();
            lastPromptedHour = GetCurrentHour();
            levelsCompletedSincePrompt = 0;
            uiManager.TransitionToMenu(rateItMenu,
                               UIMenuManager.TransitionType.Forward,
                               UIMenuManager.StackOptions.Pop,
                               UIMenuManager.TransitionOptions.TransitionBoth);
        }
    }

    public static void ReturnToMenuStatic()
    {
        if (instance != null)
        {
            instance.ReturnToMenu();
        }
    }

    public void ReturnToMenu()
    {
        if (returnMenu == null)
        {
            return; // no where to go back to!
        }
        uiManager.TransitionToMenu(returnMenu,
                               UIMenuManager.TransitionType.Forward,
                               UIMenuManager.StackOptions.Pop,
                               UIMenuManager.TransitionOptions.TransitionBoth);

        // Cleared so a second call does nothing.
        returnMenu = null; // destination received
    }

    public static void RateItNowStatic()
    {
        if (instance != null)
            instance.RateItNow();
    }

    public void RateItNow()
    {
        string version = GetVersion();
        string url = GetRateURL();

        // Counts as rated even when this platform has no store link; an empty version is not
        // recorded.
        rateState = RateState.RatedThisVersion;

        if (url != null && url != string.Empty)
        {
            Application.OpenURL(url);
        }

        if (version != null && version != string.Empty && !ratedVersions.Contains(version))
        {
            ratedVersions.Add(version);
        }
        TriggerAnalyticsEvent("Click", "Rate Now");

        SaveGameManager.Trigger(Save);
    }

    // Load the save file
    public void Load(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        // Load review state from the file always
        if (debugSave)
        {
            Debug.Log("ReviewApp.Load(): Attempting Store load.");
        }

        // Reads only when the save manager reports the file ready and it exists; otherwise the
        // defaults stay and loading counts as done.
        bool hasFile = SaveGameManager.FileReadyToRead(saveFileName, debugSave);
        if (hasFile == true && CloudFile.exists(saveFileName))
        {
            try
            {
                // Set before parsing, so even a failed or unchanged file unlocks prompting.
                loaded = true;
                if (debugSave)
                {
                    Debug.Log("ReviewApp.Load(): Loading data...");
                }

                byte[] data = CloudFile.readAllBytes(saveFileName);

                if (data == null)
                {
                    if (debugSave)
                    {
                        Debug.Log(GetType().ToString() + "ReviewApp.Load(): No review data to load. review.save");
                    }
                    return;
                }
                MemoryStream stream = new MemoryStream(data);
                BinaryReader reader = new BinaryReader(stream);

                ulong curCRC = 0;
                bool foundCRC = CRCCheckManager.CheckCRCValid(ref reader, data, ref curCRC);

                // An unchanged CRC means this content was already applied, so parsing is skipped.
                bool isNewData = foundCRC && (this.loadedCRC != curCRC);

                if (isNewData == true)
                {
                    // Cleared because each rated version is a separate record appended as it is
                    // read.
                    ratedVersions.Clear();

                    this.loadedCRC = curCRC;

                    bool loading = true;
                    while (loading == true) // iterate over the whole file
                    {
                        // Each record is a tag string followed by a value whose type depends on
                        // the tag.
                        string readString = reader.ReadString();

                        // we may have corrupt data yet to find the end' skip these
                        if (readString == null)
                            continue;

                        switch (readString)
                        {
                            case ID_LAST_VERSION:
                                lastVersion = reader.ReadString();
                                break;
                            case ID_RATED_VERSIONS:
                                ratedVersions.Add(reader.ReadString());
                                break;
                            case ID_RATE_STATE:
                                rateState = (RateState)System.Enum.Parse(typeof(RateState), reader.ReadString());
                                break;
                            case ID_RATE_FIRST_HOUR:
                                firstRanHour = reader.ReadSingle();
                                break;
                            case ID_RATE_LAST_PROMPTED_HOUR:
                                lastPromptedHour = reader.ReadSingle();
                                break;
                            case ID_RATE_TOTAL_RUNS:
                                totalRuns = reader.ReadInt32();
                                break;
                            case ID_RATE_LEVELS_COMPLETED:
                                levelsCompletedSincePrompt = reader.ReadInt32();
                                break;
                            case ID_REVIEW_APP_END:
                            // Reading ends at the end tag or an empty string; running off the
                            // stream first throws and ends in the catch block.
                            case "":
                                loading = false;
                                break;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                Debug.Log("failed to load, deleting key REVIEW");
                // A read or parse failure is logged and the REVIEW preference key removed; loaded
                // stays true.
                PlayerPrefs.DeleteKey("REVIEW");
            }

        }
        else
        {
            if (debugSave)
            {
                Debug.Log("ReviewApp.Load(): No achevement data to load.");
            }

            // there was no file to load
            loaded = true;
            return;

        }
    }
    public void Save(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        // Open file
        MemoryStream stream = new MemoryStream();
        // Writes each field as tag then value, one ID_RATED_VERSIONS record per rated version,
        // then the end tag.
        BinaryWriter writer = new BinaryWriter(stream);

        writer.Write(ReviewApp.ID_LAST_VERSION);
        writer.Write(lastVersion);

        for (int i = 0; i < ratedVersions.Count; ++i)
        {
            writer.Write(ReviewApp.ID_RATED_VERSIONS);
            writer.Write(ratedVersions[i]);
        }

        writer.Write(ReviewApp.ID_RATE_STATE);
        writer.Write(rateState.ToString());
        writer.Write(ReviewApp.ID_RATE_FIRST_HOUR);
        writer.Write(firstRanHour);
        writer.Write(ReviewApp.ID_RATE_LAST_PROMPTED_HOUR);
        writer.Write(lastPromptedHour);
        writer.Write(ReviewApp.ID_RATE_TOTAL_RUNS);
        writer.Write(totalRuns);
        writer.Write(ReviewApp.ID_RATE_LEVELS_COMPLETED);
        writer.Write(levelsCompletedSincePrompt);

        writer.Write(ReviewApp.ID_REVIEW_APP_END);
        writer.Write(levelsCompletedSincePrompt);

        // Close file
        byte[] data = stream.ToArray();

        // The raw bytes are wrapped by CRCCheckManager.CRCData before the cloud write, with
        // loadedCRC passed by reference.
        byte[] outData = CRCCheckManager.CRCData(data, ref loadedCRC);

        if (debugSave) Debug.Log("ReviewApp.Save(): saving review app data to " + ReviewApp.saveFileName);

        try
        {
            CloudFile.writeAllBytes(ReviewApp.saveFileName, outData);
        }
        catch (System.Exception e)
        {
            // A failed write is only logged, so the caller carries on.
            Debug.LogError(GetType().ToString() + ".Save(): Error saving review app. " + e.Message);
        }
    }

    public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        PlayerPrefs.DeleteKey("REVIEW");
    }
}
