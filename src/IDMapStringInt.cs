/*
 * Turns an inspector array of string-to-int pairs into two dictionaries during Awake, one for each
 * lookup direction. The lookups read these dictionaries, so they need Awake to have run first. A
 * missing key logs an error and returns -1 or an empty string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class IDMapStringInt : MonoBehaviour {
	
	[Serializable]
	public class IDMapEntry
	{
	    public string gameId = string.Empty;
	    public int    mappedId = -1;
	}
		
	public string identifier = "IDMapStringInt";
	public IDMapEntry[] achievementIDMap;
	
	public Dictionary<string, int>    achievementGameToAchievementID;
	public Dictionary<int, string>    achievementIDToAchievementGameID;
	
    private void Awake() 
    {
		achievementGameToAchievementID = new Dictionary<string, int>();
		achievementIDToAchievementGameID = new Dictionary<int, string>();

		if (achievementIDMap != null)
		{
			for (int i = 0; i < achievementIDMap.Length; ++i)
			{
				// Dictionary.Add throws on a repeated key, so a duplicate gameId or mappedId stops
				// Awake; two entries left at the default -1 already collide in the reverse map.
				achievementGameToAchievementID.Add(achievementIDMap[i].gameId, achievementIDMap[i].mappedId);
				achievementIDToAchievementGameID.Add(achievementIDMap[i].mappedId, achievementIDMap[i].gameId);
			}
		}
	}	
	
	public int GetMappedIDFromGameID(string gameID) 
	{
        // Found
        if (achievementGameToAchievementID.ContainsKey(gameID))
        {
            return achievementGameToAchievementID[gameID];
        }
        // Not found
        Debug.LogError("GetMappedIDFromGameID no int ID found for string gameID " + gameID);
        // -1 is also the entry default, so a caller cannot tell a missing key from an entry mapped
        // to -1.
        return -1;
	}

	public string GetGameIDFromMappedID(int mappedId) 
	{
        // Found
        if (achievementIDToAchievementGameID.ContainsKey(mappedId))
        {
            return achievementIDToAchievementGameID[mappedId];
        }
        // Not found
        Debug.LogError("GetGameIDFromMappedID no string ID found for int mappedId " + mappedId);
        return string.Empty;
	}
}
