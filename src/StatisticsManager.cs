/*
 * Keeps a set of StatCounter components indexed by StatID and saves their counts to one cloud save
 * file. Start builds the lookup map and subscribes Load, LoadMerge and Save to SaveGameManager
 * events, and OnDestroy removes those subscriptions. Save writes a tagged binary record for each
 * counter, adds an end tag, wraps the result with a CRC and writes it out. AttemptLoadMerge reads
 * the file back and skips data whose CRC is invalid or equals the last one seen. Otherwise it
 * either overwrites the counts or keeps the larger of the file and memory values.
 */
using UnityEngine;
using System.IO;
using CloudSaveFile;
using System.Collections.Generic;

public class StatisticsManager : MonoBehaviour
{
	/// <summary>
	/// Tags in the save stream: each counter is written as ID_COUNTER, then the stat's enum name,
	/// then its count, and ID_STATS_MANAGER_END stops the read loop.
	/// </summary>
	const string ID_COUNTER = "ID_COUNTER";
	const string ID_STATS_MANAGER_END = "ID_STATS_MANAGER_END";

	/// <summary>
	/// Saves store these names rather than numbers, so renaming a member stops older files from
	/// loading into it, while reordering members has no effect. None marks a counter whose ID was
	/// never set.
	/// </summary>
	public enum StatID
	{
		None = 0,
		BodyCount,
		RankXP,
		TotalShots, 
		TotalHits
	};
	
	/// <summary>
	/// Filled in Start; only counters in this map receive loaded values.
	/// </summary>
	private Dictionary<StatID, StatCounter> intStatMap = new Dictionary<StatID, StatCounter>();

    private static StatisticsManager instance = null;
    /// <summary>
    /// Returns null until Start has run on some instance.
    /// </summary>
    public static StatisticsManager GetInstance()
    {
        return StatisticsManager.instance;
    }

    public static bool InstanceExists()
    {
        return instance != null;
    }

    public StatCounter[] stats = null;

	private const string saveFileName = "statistics.save";
	
	private bool debugSave =  false;

	/// <summary>
	/// CRC of the last applied load, also handed by reference to CRCData on save; a load whose CRC
	/// matches it is skipped.
	/// </summary>
	private ulong loadedCRC = 0;

	// Use this for initialization
	void Start () 
	{
        instance = this;

		// create statmap
		for (int i=0; i < stats.Length; i++)
		{
			// Counters with an unset ID are left out of the map, though Save still writes them
			// because it walks the whole stats array.
			if (stats[i].statID == StatID.None)
			{
				Debug.LogError("StatisticsManager.Awake(): int stat id not set. Cannot use stat counter on game object: " + stats[i].name + " stat name: " + stats[i].statName);
				continue;
			}
			
			// When two counters share an ID the first one wins, and later ones never receive
			// loaded values.
			if (!intStatMap.ContainsKey(stats[i].statID))
			{
				intStatMap[stats[i].statID] = stats[i];
			}else
			{
				Debug.LogError("StatisticsManager.Awake(): Two int stats share the same ID: " + stats[i].statID + " gameObject1: " + intStatMap[stats[i].statID].name +  " gameObject2: " + stats[i].name);
				continue;
			}
		}

		// register async load
		SaveGameManager.RegistrationHelper(ref SaveGameManager.onCloudSyncDocumentEvent, saveFileName, LoadMerge);

		SaveGameManager.RegistrationHelper(ref SaveGameManager.onAwakeEvent,  Load);

		SaveGameManager.RegistrationHelper(ref SaveGameManager.onLevelEndedEvent, Save);

		// This is so we don't get multiple lucky bonuses for increasing rank over frames
		SaveGameManager.RegistrationHelper(ref SaveGameManager.onRankIncreasedEvent, Save);
	}

	void OnDestroy()
	{
		// Removes exactly the handlers Start added, so a destroyed manager is no longer called
		// back.
		SaveGameManager.onCloudSyncDocumentEvent[saveFileName] -= LoadMerge;
		
		SaveGameManager.onAwakeEvent -= Load;
		
		SaveGameManager.onLevelEndedEvent -= Save;
		
		SaveGameManager.onRankIncreasedEvent -= Save;
	}

	/// <summary>
	/// The parameters are unused; the signature matches the SaveGameManager event handlers.
	/// </summary>
	public void Save(string playerID, string deviceID, bool playerIDAuthenticed)
	{	
		// create a memory stream to write the stat data to
		MemoryStream memStream = new MemoryStream();
		
		// create a binary write so we can write basic types more easily to the memeory stream
		BinaryWriter writer = new BinaryWriter(memStream);
		
		// Write stat info
		for (int i=0; i < stats.Length; i++)
		{
			writer.Write(ID_COUNTER);
			writer.Write(stats[i].statID.ToString());
			writer.Write(stats[i].Count);
		}
		
		writer.Write(ID_STATS_MANAGER_END);
		
		// fill a byte buffer with the written data
		byte[] buffer = memStream.ToArray();

		byte[] final = CRCCheckManager.CRCData(buffer,ref loadedCRC);
		
		if(debugSave)
		{
			Debug.Log("Store.Save(): saving stats data to " + saveFileName);
		}
		
		try
		{
			CloudFile.writeAllBytes(saveFileName, final);
		} catch ( System.Exception e )
		{
			Debug.LogError( GetType().ToString() + ".Save(): Error saving stats. " + e.Message );
		}

	}

    /// <summary>
    /// Plain load: file values overwrite the current counts.
    /// </summary>
    public void Load(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        AttemptLoadMerge(playerID, deviceID, playerIDAuthenticed, false);
    }

    /// <summary>
    /// Cloud-sync load: each count becomes the larger of the file and memory values, so progress
    /// made locally is not lost.
    /// </summary>
    public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        AttemptLoadMerge(playerID, deviceID, playerIDAuthenticed, true);
    }

    public void AttemptLoadMerge(string playerID, string deviceID, bool playerIDAuthenticed, bool mergeLoad)
    {
        if (debugSave)
        {
            Debug.Log("StatisticsManager.Load(): Attempting stats load.");
        }

        bool fileReady = SaveGameManager.FileReadyToRead(saveFileName, debugSave);

        if (fileReady && CloudFile.exists(saveFileName))
        {
            try
            {

                if (debugSave)
                {
                    Debug.Log("StatisticsManager.Load(): Loading data...");
                }

                byte[] bytes = CloudFile.readAllBytes(saveFileName);

				if (bytes == null)
				{
					if(debugSave)
					{
						Debug.Log(GetType().ToString() + "StatisticsManager.Load(): No stats data to load. " + saveFileName);
					}
					return;
				}


                // create a memory stream to read the stat data from
                MemoryStream memStream = new MemoryStream(bytes);

                // create a binary reader so we can read basic types more easily from the memory stream
                BinaryReader reader = new BinaryReader(memStream);

                // Check crc to for bad save data
                ulong tempCRC = 0;
                bool hasValidCRC = CRCCheckManager.CheckCRCValid(ref reader, bytes , ref tempCRC);

                // Example: a file identical to the last loaded one gives a tempCRC equal to
                // loadedCRC, so nothing is applied again.
                bool isNewData = (hasValidCRC && loadedCRC != tempCRC);

                if (isNewData)
                {
                    // Recorded before parsing, so a file that fails partway through is not retried
                    // while its CRC stays the same.
                    loadedCRC = tempCRC;

                    bool read_more_save_data = true;
                    string key;

                    while (read_more_save_data)
                    {
                        key = reader.ReadString();

                        switch (key)
                        {
                            case ID_COUNTER:

                                // Enum.Parse maps the stored name back to a StatID; values for IDs
                                // not in the map are still read and then discarded, which keeps
                                // the stream aligned.
                                StatID statID = (StatID)System.Enum.Parse(typeof(StatID), reader.ReadString());
                                int count = reader.ReadInt32();

                                if (intStatMap.ContainsKey(statID))
                                {
                                    if (mergeLoad)
                                    {
                                        // Example: a file value of 40 and a memory value of 55
                                        // give 55, whereas a plain load would set 40.
                                        count = Mathf.Max(count, intStatMap[statID].Count);
                                    }

                                    intStatMap[statID].Count = count;
                                }

                                break;
                            case ID_STATS_MANAGER_END:
                                read_more_save_data = false;
                                break;

                        }
                    }

                    if (debugSave)
                    {
                        Debug.Log("StatisticsManager.Load(): Data Read Successfully!");
                    }
                }
                else
                {
                    if(loadedCRC == tempCRC)
                    {                            
                        if(debugSave)
                        {
                            Debug.Log("StatisticsManager.Load(): Hack crc check match. Data already loaded.");
                        }
                    }else
                    {
                        if(debugSave)
                        {
                            Debug.Log("StatisticsManager.Load(): CRC invalid for stats data.");
                        }
                    }
                }

            }
            catch (IOException e)
            {
                // Reading past the end of the buffer raises EndOfStreamException, which is an
                // IOException, so it is handled here.
                Debug.Log("StatisticsManager.Load(): Something went wrong reading stats data! " + e.Message);
            }

            // since we wrote the store data to a memory stream, there is no need to close a stream

        }
        else
        {
            if (debugSave)
            {
                Debug.Log("StatisticsManager.Load(): No stats data to load.");
            }
        }
    }
	
	/// <summary>
	/// Only removes the file; in-memory counts and loadedCRC are kept.
	/// </summary>
	public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticed)
	{
		CloudFile.delete(saveFileName);
	}
}
