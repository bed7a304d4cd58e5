/*
 * Holds a level's save record (scene index, ID, unlocked flag, play count) and a high score plus a
 * "set" flag for each game mode. It writes and reads these as tagged records through BinaryWriter
 * and BinaryReader. WriteScores and WriteUnlocked each write a block of tag strings followed by
 * values, and each block ends with ID_SCORE_END. The static Read consumes tags until that
 * terminator, so one call parses either block. The Set and Get switches map each GameModes value
 * to its own pair of fields, with Story kept in the classic fields. When mergeLoad is true, Read
 * keeps the better of the stored and loaded values instead of overwriting them.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class LevelSaveData
{
	/// <summary>
	/// Tag strings written before each value. Read matches these exact texts, so changing one stops
	/// Read from recognising data written with the old text.
	/// </summary>
	private const string ID_UNLOCKED				= "ID_UNLOCKED";

	private const string ID_MODE					= "ID_MODE";
	private const string ID_MODE_END				= "ID_MODE_END";

	private const string ID_MODE_SCORE_SET			= "ID_MODE_SCORE_SET";
	private const string ID_MODE_SCORE				= "ID_MODE_SCORE";
	private const string ID_PLAY_COUNT				= "ID_PLAY_COUNT";
	private const string ID_SCORE_END				= "ID_SCORE_END";

	public int sceneIndex;
	public string levelID 							= string.Empty;

	private int classicHighscore 					= 0;
	private bool classicHighscoreSet 				= false;
	private int precisionHighscore 					= 0;
	private bool precisionHighscoreSet 				= false;
	private static int arcadeHighscore 				= 0;
	private static bool arcadeHighscoreSet 			= false;
	private int survivalHighscore 					= 0;
	private bool survivalHighscoreSet 				= false;
	private static int timebombHighscore 			= 0;
	private static bool timebombHighscoreSet 		= false;

	public bool unlocked 							= false;
	public int playCount 							= 0;

	/// <summary>
	/// Takes identity and unlocked state from the caller and resets every score, set flag and play
	/// count to zero or false.
	/// </summary>
	public void Initialise(int _sceneIndex, string _levelID, bool _unlocked)
	{
		sceneIndex = _sceneIndex;
		levelID = _levelID;
		unlocked = _unlocked;		

		classicHighscore = 0;
		classicHighscoreSet = false;
		precisionHighscore = 0;
		precisionHighscoreSet = false;
		arcadeHighscore = 0;
		arcadeHighscoreSet = false;
		survivalHighscore = 0;
		survivalHighscoreSet = false;
		timebombHighscore = 0;
		timebombHighscoreSet = false;

		playCount = 0;
	}

	public void SetHighscore(int newHighscore, GameModes gameMode)
	{
		SetHighscore(newHighscore, gameMode, true);
	}
	/// <summary>
	/// When ingame is true, the mode's score is marked as set. Read passes false so the flag is
	/// left to the separate ID_MODE_SCORE_SET record, which comes before the score in the stream.
	/// Modes outside the five cases are ignored.
	/// </summary>
	public void SetHighscore(int newHighscore, GameModes gameMode, bool ingame)
	{
		 switch(gameMode)
        {
            case GameModes.Story:
                classicHighscore = newHighscore;
				if(ingame)  
					classicHighscoreSet = true;
                break;

            case GameModes.Arcade:
                arcadeHighscore = newHighscore;                
				if(ingame)  
					arcadeHighscoreSet = true;
                break;

            case GameModes.Precision:
                precisionHighscore = newHighscore;
				if(ingame)  
					precisionHighscoreSet = true;
                break;

            case GameModes.Survival:
                survivalHighscore = newHighscore;
				if(ingame)  
					survivalHighscoreSet = true;
                break;
            case GameModes.Timebomb:
                timebombHighscore = newHighscore;                
                if(ingame)  
                    timebombHighscoreSet = true;
                break;
        }
	}
	/// <summary>
	/// Only code in this class changes a set flag without a score; Read uses this to restore the
	/// flag exactly as stored, or merged.
	/// </summary>
	private void SetHighscoreSet(bool newHighscoreSet, GameModes gameMode)
	{
		switch(gameMode)
        {
            case GameModes.Story:
                classicHighscoreSet = newHighscoreSet;
                break;

            case GameModes.Arcade:
                arcadeHighscoreSet = newHighscoreSet;
                break;

            case GameModes.Precision:
                precisionHighscoreSet = newHighscoreSet;
                break;

            case GameModes.Survival:
                survivalHighscoreSet = newHighscoreSet;
                break;
            case GameModes.Timebomb:
                timebombHighscoreSet = newHighscoreSet;
                break;
        }
	}
	/// <summary>
	/// Returns 0 for a mode the switch does not handle, the same as an unset score.
	/// </summary>
	public int GetHighscore(GameModes gameMode)
	{
		switch(gameMode)
        {
            case GameModes.Story:
                return classicHighscore;

            case GameModes.Arcade:
                return arcadeHighscore;

            case GameModes.Precision:
                return precisionHighscore;

            case GameModes.Survival:
                return survivalHighscore;

            case GameModes.Timebomb:
                return timebombHighscore;
        }

        return 0;
	}
	public bool GetHighscoreSet(GameModes gameMode)
	{
		switch(gameMode)
        {
            case GameModes.Story:
                return classicHighscoreSet;

            case GameModes.Arcade:
                return arcadeHighscoreSet;

            case GameModes.Precision:
                return precisionHighscoreSet;

            case GameModes.Survival:
                return survivalHighscoreSet;
            case GameModes.Timebomb:
                return timebombHighscoreSet;
        }

        return false;
	}

	/// <summary>
	/// Writes one record for each index from 0 to GameModeManager.GameModesCount - 1. Each index is
	/// cast to GameModes and written as its ToString name so Read can Enum.Parse it back. playCount
	/// sits inside every mode record, so the same value is written GameModesCount times.
	/// </summary>
	public void WriteScores(ref BinaryWriter writer)
	{
		for(int i = 0; i < GameModeManager.GameModesCount; ++i)
		{
			GameModes mode = (GameModes)(i);

			writer.Write(ID_MODE);
			writer.Write(mode.ToString());

			writer.Write(ID_MODE_SCORE_SET);
			writer.Write(GetHighscoreSet(mode));

			writer.Write(ID_MODE_SCORE);
			writer.Write(GetHighscore(mode));

			writer.Write(ID_PLAY_COUNT);
			writer.Write(playCount);

			writer.Write(ID_MODE_END);
		}

		// Terminator that ends Read's outer loop.
		writer.Write(ID_SCORE_END);
	}

	/// <summary>
	/// A separate block with its own terminator, so reading it takes its own Read call.
	/// </summary>
	public void WriteUnlocked(ref BinaryWriter writer)
	{
		writer.Write(ID_UNLOCKED);
		writer.Write(unlocked);
	
		writer.Write(ID_SCORE_END);
	}

	/// <summary>
	/// Loops over tag strings until ID_SCORE_END. Each value is read even when levelData is null,
	/// which keeps the reader lined up with the next tag. A tag matching no case reads nothing
	/// more, and the next string is taken as a tag.
	/// </summary>
	public static void Read(LevelSaveData levelData, ref BinaryReader reader, bool mergeLoad)
	{	
		bool reading = true;
		while(reading)
		{
			string propertyId = reader.ReadString();
			switch(propertyId)
			{
				case ID_MODE:
				{
					// Enum.Parse throws ArgumentException if the stored name is not a GameModes
					// member.
					GameModes mode = (GameModes)(System.Enum.Parse(typeof(GameModes), reader.ReadString()));

					bool readModes = true;
					while(readModes)
					{
						propertyId = reader.ReadString();

						switch(propertyId)
						{	
							case ID_MODE_SCORE_SET:
							{
								bool score_set = reader.ReadBoolean();
								if(levelData != null)
								{
									if(mergeLoad)
									{
										// A merge keeps a mode marked as set if either side has
										// it. For example, false in the file and true in memory
										// stays true.
										score_set = score_set || levelData.GetHighscoreSet(mode);
									}
									levelData.SetHighscoreSet(score_set, mode);
								}	
							}
							break;

							case ID_MODE_SCORE:
							{
								int score = reader.ReadInt32();
								if(levelData != null)
								{
									if(mergeLoad)
									{
										// A merge keeps the higher score. With 1200 stored, a file
										// value of 900 leaves 1200, while 1500 replaces it.
										score = Mathf.Max(score, levelData.GetHighscore(mode));	
									}
									// Passing false leaves the set flag restored from its own
									// record untouched.
									levelData.SetHighscore(score, mode, false);
								}
							}
							break;

							case ID_PLAY_COUNT:
							{
								int count = reader.ReadInt32();
								// Play count is overwritten even when merging. Since every mode
								// record carries it, the last one read wins.
								if(levelData != null)
									levelData.playCount = count;
							}
							break;

							case ID_MODE_END:
								readModes = false;
								break;
						}

					}
				}	
				break;
				
				case ID_UNLOCKED:
				{
					bool unlocked = reader.ReadBoolean();
					if(levelData != null)
					{
						if(mergeLoad)
						{
							// A level unlocked on either side stays unlocked after a merge.
							unlocked = unlocked || levelData.unlocked;
						}
						levelData.unlocked = unlocked;
					}
				}	
				break;

				case ID_SCORE_END:
					reading = false;
					break;
			}
		}
	}
}
