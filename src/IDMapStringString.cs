/*
 * Builds two string dictionaries from the inspector array during Awake, one for each direction.
 * Unlike the int version, a lookup that misses logs nothing and returns its argument unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class IDMapStringString : MonoBehaviour {
	
	[Serializable]
	public class IDMapEntry
	{
	    public string gameId = string.Empty;
	    public string mappedId = string.Empty;
	}
		
	public string indentifier = "IDMapStringString";
	public IDMapEntry[] achievementIDMap;
	
	public Dictionary<string, string>    achievementGameToAchievementID;
	public Dictionary<string, string>    achievementIDToAchievementGameID;
	
    private void Awake() 
    {
		achievementGameToAchievementID = new Dictionary<string, string>();
		achievementIDToAchievementGameID = new Dictionary<string, string>();

		if (achievementIDMap != null)
		{
			for (int i = 0; i < achievementIDMap.Length; ++i)
			{
				achievementGameToAchievementID.Add(achievementIDMap[i].gameId, achievementIDMap[i].mappedId);
				// Repeated keys throw here; two entries whose mappedId is left empty collide in
				// this reverse map.
				achievementIDToAchievementGameID.Add(achievementIDMap[i].mappedId, achievementIDMap[i].gameId);
			}
		}
	}	
	
	public string GetMappedIDFromGameID(string gameID) 
	{
        // Found
        if (achievementGameToAchievementID.ContainsKey(gameID))
        {
            return achievementGameToAchievementID[gameID];
        }
        // Pass-through: with no entry for "abc", the result is "abc", so a mapped value and an
        // unmapped one look alike.
        return gameID;
	}

	public string GetGameIDFromMappedID(string mappedId) 
	{
        // Found
        if (achievementIDToAchievementGameID.ContainsKey(mappedId))
        {
            return achievementIDToAchievementGameID[mappedId];
        }
        return mappedId;
	}
}
