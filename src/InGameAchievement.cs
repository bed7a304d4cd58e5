using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class InGameAchievement : MonoBehaviour
{
	private const string ID_ACHIEVEMENT_ID = "ID_ACHIEVEMENT_ID";
	private const string ID_STATE = "ID_STATE";
	private const string ID_COUNTER = "ID_COUNTER";
	private const string ID_COLLECTED = "ID_COLLECTED";
    private const string ID_ACHIEVEMENT_END = "ID_ACHIEVEMENT_END";
	
	public enum AchievementState
	{
		Dormant,
		Active,
		Complete
	}
	
	public enum AchievementType
	{
		MiniGoal,
		BigAchievement,
		All,
	}	
	
	public enum CompletionType
	{
		OnceOff,					// something either happened or it didn't, never update except once
		Counter,					// the total of the reported values accumulated to the limit specified
		CollectionUnique,			// a collection of reported values are unique, until the limit has been reached.
		UnderLimit,					// to complete: the value reported must be under the limit reported
		OverLimit,					// to complete: the value reported must be over the limit specified 
		LifeCounter,				// the total of the reported values accumulated to the limit specified, for a single life
		                            // this completion type can also be used to write out how far into a single life a player got.
		LevelCounter,               // the total of the reported values accumulated to the limit specified for a single level. Used for stats only.
		ChainLimit,					// to complete: the value must be over the limit specified on consecutive reports
		OverLimitRecordProgress,    // to complete: the value must be over the limit specified, which progress over the limit specified 
		CounterNoProgress,          // the total of the reported values accumulated to the limit specified, will not record progress
		CollectionUniqueNoProgress,	// a collection of reported values are unique, until the limit has been reached, will not record progress
		CollectionConsecutive,		// a collection of reported values are consecutive upto the limit reached
		DamageCounter,				// the total of reported value accumulated, but does not save the progress made
		LevelCollectionUnique,		// used for Stats only - not used in achievements
		CollectionConsecutiveRecordProgress,// the progress of consecutive number made, will restart progress value if the collection is broken 
		DamageCounterRecordProgress, // the total of reported value accumulated, will save progress made
	}
	
	public enum AchievementCategory
	{
		Weapon,     // 0
		GameMode,   // 1
		Armory,     // 2
		Objective,  // 3
		All,        // 4
	}
	
	public enum AchievementDifficulty
	{ 
		Gold,		// 0
		Silver,     // 1
		Bronze      // 2
	}
	
	private int randomOrderIndex;
	public int RandomOrderIndex
	{ 
		get{ return randomOrderIndex; }
	}

	public AchievementDifficulty difficulty;
	public AchievementCategory category;
	public string achievementID;
	public InGameAchievement[] piggybackAchievements;
	public int miniGoalOrder = 0;
	
	public string displayTitle;
	public string description;
	
	public AchievementType achievementType;
	private AchievementState state;
	public AchievementState defaultState = AchievementState.Active;
	
	public CompletionType completionType;	
	public int countLimit;
	public bool submitOnlineProgress = true;	// set to true by default so existing achievements will still report 
	
	public GameModes[] specificMode;
	
	private int xpGain;
	public int XPGain
	{
		get{ return xpGain; }
	}
		
	private int coins;
	public int Coins
	{
		get{ return coins; }
	}	
	
	//set whn we get settings so we dont have to get the material from the array every time
	private Material iconMaterial;
	public Material IconMaterial
	{
		get { return iconMaterial; } 
	}
	
	private Material greyIconMaterial;
	public Material GreyIconMaterial
	{
		get { return greyIconMaterial; } 
	}
	
	private Texture iconTexture;
	public Texture IconTexture
	{
		get { return iconTexture; } 
	}

	private Texture backgroundTexture;
	public Texture BackgroundTexture
	{
		get { return backgroundTexture; } 
	}
	
	private Texture greyIconTexture;
	public Texture GreyIconTexture
	{
		get { return greyIconTexture; } 
	}
	
	public void CoinsAwarded()
	{ 
		coinsJustAwarded = true;
	}
	
	public void SetSettings(InGameAchievementManager.AchievementDifficultySettings newSettings)
	{
		if(achievementType == AchievementType.BigAchievement)
		{
			coins = newSettings.coins;
		}
		else
		{
			coins = newSettings.miniCoins;
			xpGain = newSettings.miniGoalXP;
		}
		
		iconMaterial = newSettings.displayIcons[(int)category].IconMaterial;
		iconTexture = newSettings.displayIcons[(int)category].Icon;
		greyIconMaterial = newSettings.greyDisplayIcons[(int)category].IconMaterial;
		greyIconTexture = newSettings.greyDisplayIcons[(int)category].Icon;
		backgroundTexture = newSettings.backgroundTexture; 
	}
	

	private float counter=0;
	private List<float> collected;
    private bool dirty = false;
	public bool coinsJustAwarded = false;
	
	private void InitialiseCollectedList()
	{
		if (collected == null)
		{
			int collectedCapacity = 0;

			if ( countLimit > 0 )
			{
				if((completionType == CompletionType.CollectionUnique) ||
				   (completionType == CompletionType.CollectionUniqueNoProgress) ||
				   (completionType == CompletionType.LevelCollectionUnique))
				{
					collectedCapacity = countLimit; 
				}
			}
			
			collected = new List<float>(collectedCapacity);
		}
	}

	private void Awake()
	{
        randomOrderIndex = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
		InitialiseCollectedList();
        Reset(true, false);
    }
	
	private bool IsActiveInMode(GameModes mode)
	{
		if((specificMode == null) || (specificMode.Length == 0))
		{
			return true;
		}
		
		for(int i = 0; i < specificMode.Length; ++i)
		{
			if(specificMode[i] == mode)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool CheckComplete()
	{
		if(state == AchievementState.Dormant)
		{
			return false;
		}
		
		if((state != AchievementState.Complete) && (completionType == CompletionType.OnceOff))
		{
			state = AchievementState.Complete;
			dirty = true;
		}
		
		return state == AchievementState.Complete;
	}
	
    private bool debugSave = false;

	private static bool debugAchievement = false;
	private bool hasBeenReported = false;

    private bool switcher = true;
    private void OnEditorGUI()
    {
        if (Application.isEditor && (!Application.isPlaying))
        {
            if (switcher)
            {
                transform.localPosition = Vector3.one;
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }
            switcher = !switcher;
        }
    }
	
	public bool CheckComplete(float value)
	{
		if(state == AchievementState.Dormant)
		{
			return false;
		}
		
		if(!IsActiveInMode(GameModeManager.GetGameMode()))
		{
			return false;
		}
		
		if(state == AchievementState.Complete)
		{
			return true;
		}
		
		switch(completionType)
		{
			case CompletionType.OnceOff:
				state = AchievementState.Complete;
				dirty = true;
				break;
			
			case CompletionType.CollectionUnique:
			case CompletionType.CollectionUniqueNoProgress:
			case CompletionType.LevelCollectionUnique:
				if(collected != null)
				{
					if(!collected.Contains(value))
					{
						dirty = true;
						collected.Add(value);
					}
					if(collected.Count >= countLimit)
					{
						state = AchievementState.Complete;
					}
				}
				break;
			
			case CompletionType.Counter:
			case CompletionType.LifeCounter:
			case CompletionType.LevelCounter:
			case CompletionType.CounterNoProgress:
			case CompletionType.DamageCounter:
			case CompletionType.DamageCounterRecordProgress:
				dirty = true;
				counter += value;
				if(counter >= countLimit)
				{
					counter = countLimit;
					state = AchievementState.Complete;
				}
				break;
			
			case CompletionType.ChainLimit:
				if(value > 0.0f)
				{
					++counter;
				}
				else
				{
					counter = 0.0f;
				}
				if(counter >= countLimit)
				{
					dirty = true;
					counter = countLimit;
					state = AchievementState.Complete;
				}
				break;
			
			case CompletionType.OverLimit:
				if(value >= countLimit)
				{
					dirty = true;
					state = AchievementState.Complete;
				}
				break;
			
			case CompletionType.OverLimitRecordProgress:
				if(value >= countLimit)
				{
					state = AchievementState.Complete;
				}
								
				dirty = true;
				counter = Mathf.Min((float)countLimit, value);
				break;
			
			case CompletionType.UnderLimit:
				if(value <= countLimit)
				{
					dirty = true;
					state = AchievementState.Complete;
				}
				break;

			case CompletionType.CollectionConsecutive:
			case CompletionType.CollectionConsecutiveRecordProgress:
				if(collected != null)
				{
					if(!collected.Contains(value))
					{
						
						if(collected.Count > 0)
						{
							if(collected[collected.Count - 1] == value - 1.0f)
							{
								collected.Add(value);
							}
							else
							{
								collected.Clear();
							}
						}
						
						if(collected.Count == 0)
						{
							collected.Add(value);
						}
						
						if(collected.Count >= countLimit)
						{
							state = AchievementState.Complete;
						}
					}
				}
				break;
		}

		return state == AchievementState.Complete;
	}
	
	
	public bool IsActive()
	{
		return state == AchievementState.Active ? true : false;
	}
	
	
	public bool IsComplete()
	{
		return state == AchievementState.Complete ? true : false;
	}
		
	
	public void Reset(bool bigAchievements, bool miniGoal)
	{
        hasBeenReported = false;
		dirty = true;
		counter = 0;
		
		if ((achievementType == AchievementType.BigAchievement) && bigAchievements)
		{
			state = defaultState;
		}
		if ((achievementType == AchievementType.MiniGoal) && miniGoal)
		{
			state = AchievementState.Dormant;
		}
		
		if(collected != null)
		{
			collected.Clear();
		}
	}
	
	
	public void Deactivate(bool includingCompleted)
	{
		if (includingCompleted || (state == AchievementState.Active))
		{
			state = AchievementState.Dormant;
		}
	}
	
	public void Activate()
	{
		if (state == AchievementState.Dormant)
		{
			state = AchievementState.Active;
		}
	}
	
	
	//resets this achievement only if its completion type is the one requested
	public void Reset(CompletionType type)
	{
		if(completionType == type)
		{
			Reset (true, false);
		}
	}
	
	public float GetOnlineCompletionPercentage()
	{
		float completion = GetCompletionPercentage();
		if ((!submitOnlineProgress) && (completion < 100.0f))
		{
			completion = 0.0f;
		}
		return completion;
	}
	
	public float GetCompletionPercentage()
	{
		if(state == AchievementState.Complete)
		{
			return 100.0f;
		}
		
		switch(completionType)
		{
			case CompletionType.OnceOff:
			case CompletionType.UnderLimit:
			case CompletionType.OverLimit:
			case CompletionType.LifeCounter:
			case CompletionType.LevelCounter:
			case CompletionType.ChainLimit:
			case CompletionType.CounterNoProgress:
			case CompletionType.CollectionUniqueNoProgress:
			case CompletionType.CollectionConsecutive:
			case CompletionType.DamageCounter:
			case CompletionType.LevelCollectionUnique:
				return 0.0f;
			
			case CompletionType.Counter:
			case CompletionType.OverLimitRecordProgress:
			case CompletionType.DamageCounterRecordProgress:
				return 100.0f * (counter / countLimit);
			
			case CompletionType.CollectionUnique:
			case CompletionType.CollectionConsecutiveRecordProgress:
				if(collected != null)
				{
					float count = (float)collected.Count;
					return 100.0f * Mathf.Min(1.0f, count / countLimit);
				}
				return 0.0f;
			
			default:
				return 0.0f;
		}
	}
	
	public void SetProgress(float completion, bool completed)
	{		
		if(debugAchievement)
		{
			Debug.LogError("InGameAchievement.SetProgress()");
		}
		if (achievementType == AchievementType.MiniGoal)
		{
			//we don't use SetProgess() for MiniGoals, as their state is always determined by the game
			return;
		}
		
		if (completed)
		{
			hasBeenReported = true;
			
			if(debugAchievement)
			{
				Debug.LogError("InGameAchievement.SetProgress() completed == true, setting state to Completed");
			}
			state = AchievementState.Complete;
			return;
		}
		
		completion = completion / 100.0f;		// prepare for the back multiplication we will need in all cases
		
		switch (completionType)
		{
			case CompletionType.OnceOff:
			case CompletionType.UnderLimit:
			case CompletionType.OverLimit:
			case CompletionType.LifeCounter:
			case CompletionType.LevelCounter:
			case CompletionType.ChainLimit:
			case CompletionType.CounterNoProgress:
			case CompletionType.CollectionUniqueNoProgress:
			case CompletionType.CollectionConsecutive:
			case CompletionType.DamageCounter:
			case CompletionType.LevelCollectionUnique:
			case CompletionType.CollectionConsecutiveRecordProgress:
				break;

			case CompletionType.Counter:
			case CompletionType.OverLimitRecordProgress:
			case CompletionType.DamageCounterRecordProgress:
				counter = (int)(completion * countLimit);
				if(debugAchievement)
				{
					Debug.LogError("InGameAchievement.SetProgress() progress set to " + counter);
				}
				break;

			case CompletionType.CollectionUnique:
				break;
		}
	}
	
	private String GetPlayerPrefsKey(string playerID)
	{
		return "ACHIEVEMENT" + playerID + achievementID;
	}

	private String GetPlayerPrefsCRCKey(string playerID)
	{
		return "ACHIEVEMENT_CRC" + playerID + achievementID;
	}
	
    public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticed)
    {
        if(debugSave)
		{
            Debug.LogError("InGameAchievement.DeleteSaveData(): deleting key " + GetPlayerPrefsKey(playerID) + " and crc key " + GetPlayerPrefsCRCKey(playerID));
		}    
		
		PlayerPrefs.DeleteKey(GetPlayerPrefsKey(playerID));
        PlayerPrefs.DeleteKey(GetPlayerPrefsCRCKey(playerID));
    }
	
	public void Write(ref System.IO.BinaryWriter writer)
	{
		if(debugSave)
		{
			Debug.Log("InGameAchievement.Write(): save achievement " + achievementID);
		}
		writer.Write(ID_ACHIEVEMENT_ID);
		writer.Write(achievementID); // important to let us check the data
		writer.Write(ID_STATE);
		writer.Write(state.ToString());
		writer.Write(ID_COUNTER);
		writer.Write(counter);
		writer.Write(ID_COLLECTED);
		writer.Write(collected.Count);
		for(int i = 0; i < collected.Count; ++i)
		{
			writer.Write(collected[i]);
		}
		writer.Write(ID_ACHIEVEMENT_END);
		dirty = false;
	} 
	
	public static void Read(InGameAchievement achievement, ref System.IO.BinaryReader reader, bool mergeLoad)
	{
		// store a local copy of the data before we reset the achievement data
		bool wasCompleteLocal = false;
		float counterLocal = 0.0f;
		List<float> collectedLocal = new List<float>();
		
		// initialise the achievement - no longer bulletproof due to unstable achievementID, revisit if we get strange data
		if(achievement != null)
		{
			achievement.InitialiseCollectedList();
			
			// read in the current progress if it's a merge load
			if(mergeLoad)
			{
				wasCompleteLocal = (achievement.state == AchievementState.Complete);
				counterLocal = achievement.counter;
				
				if ((achievement.collected != null) && 
				    (achievement.collected.Count > 0) )
				{
					collectedLocal.AddRange(achievement.collected);
				}
			}
			
			achievement.Reset(true, true);
		}
		
		// local data to store if we need to do a merge
		bool needsToSaveMergeSave = false;
		
		// read values in regardless - if we can't set a value as we don't have the achievement, we will just discard
		bool readLoop = true;
		while(readLoop)
		{
			string tag = reader.ReadString();
			switch(tag)
			{
				case ID_STATE:
					AchievementState readState = (AchievementState)(Enum.Parse(typeof(AchievementState), reader.ReadString()));
					if(achievement != null)
					{
                        if (readState == AchievementState.Complete)
						{
                            achievement.state = AchievementState.Complete;
						}
						else
						{
							// wasn't complete, as this was earlier in the check, if they are complete locally, and not complete in the loaded save, make it complete
							if(wasCompleteLocal)
							{
								needsToSaveMergeSave = true;
								achievement.state = AchievementState.Complete;
							}
							else
							{
								achievement.state = achievement.defaultState;
							}
						}
					}
					break;
				case ID_COUNTER:
					float readCounter = reader.ReadSingle();
					if(achievement != null)
					{
						// if we are merging, and had a higher progress before, use the previous value and flag to save after load
						if(mergeLoad && (counterLocal > readCounter))
						{
							readCounter = counterLocal;
							needsToSaveMergeSave = true;
						}	
						
						achievement.counter = readCounter; // this also restores CounterNoProgress achievements to the last saved state
                        
					}
					break;
				case ID_COLLECTED:
					int readCollectedLength = reader.ReadInt32();
					for(int i = 0; i < readCollectedLength; ++i)
					{
						float f = reader.ReadSingle();
						if(achievement != null)
						{
                            achievement.collected.Add(f);
						}
					}
					// special check to merge the already discovered values if we timed out
					if((achievement != null) && (achievement.completionType == CompletionType.CollectionUnique))
					{
						for(int i=0; i< collectedLocal.Count; ++i)
						{
							if(!achievement.collected.Contains(collectedLocal[i]))
							{
								needsToSaveMergeSave = true;
								achievement.collected.Add(collectedLocal[i]);
							}
						}
					}
					break;	
                case ID_ACHIEVEMENT_END:
                    readLoop = false;
                    break;
			}
		}	
		
		if(achievement != null)
		{
			achievement.dirty = needsToSaveMergeSave;
		}
	}
	
	public bool IsDirty()
	{
		return dirty;
	} 

    public bool HasBeenReported
    {
        get { return hasBeenReported; }
        set { hasBeenReported = value; }
    }	
}
