/*
 * Keeps up to activeMiniGoalCount mini goals active at once, drawn from a pool of incomplete
 * MiniGoal achievements sorted by miniGoalOrder and then by RandomOrderIndex. Initialise builds
 * the pool and fills the active slots, and SwapGoal takes a goal out of the active list and
 * activates the goal at the front of the pool. Saving is split in two: Write stores the active
 * goal IDs between two tag strings, and Read only collects them into loadedMiniGoalIDs. PostLoad
 * must run after Read to rebuild the pool, reactivate those goals and top up any empty slots.
 * Deactivated goals go back to the front of the pool, so they are picked again first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class InGameAchievementMiniGoalManager : MonoBehaviour
{
	// IDs
	private const string ID_ACTIVE_GOALS = "ID_ACTIVE_GOALS"; // List
	private const string ID_MINI_GOAL_MANAGER_END = "ID_MINI_GOAL_MANAGER_END";

	// Seralised
	public int activeMiniGoalCount = 3;
	
	// Runtime
	private List<InGameAchievement> activeMiniGoals = new List<InGameAchievement>(3);
	
	// non-Serialised
	private List<InGameAchievement> miniGoalsByDifficulty = new List<InGameAchievement>(150);
	private bool debugSave = false;
	/// <summary>
	/// Filled only by Read and consumed only by PostLoad, so Read has to run before PostLoad for
	/// saved goals to come back.
	/// </summary>
	private List<string> loadedMiniGoalIDs = new List<string>(3);
			
	// Public Methods
	public InGameAchievement[] GetActiveMiniGoals()
	{
		return activeMiniGoals.ToArray();
	}
	
	/// <summary>
	/// A null or inactive goal is only logged, but a new goal is still picked either way. The
	/// result is null when the pool is empty.
	/// </summary>
	public InGameAchievement SwapGoal(InGameAchievement currentGoal)
	{
		if ( currentGoal == null )
		{
			Debug.LogError("InGameAchievementMiniGoalManager.SwapGoal(): Completed null mini goal");
		}
		else if ( ! activeMiniGoals.Contains(currentGoal) )
		{
			Debug.LogError("InGameAchievementMiniGoalManager.SwapGoal(): Completed inactive mini goal. " + currentGoal.achievementID);
		}
		else
		{
			activeMiniGoals.Remove(currentGoal);
		}
		
		// Seek to bring up to full again
		return PickNewMiniGoal();
	}

	// Private Methods
	private InGameAchievement PickNewMiniGoal()
	{
		if ( miniGoalsByDifficulty.Count > 0 )
		{
			// The pool is sorted ascending, so index 0 holds the goal with the lowest
			// miniGoalOrder.
			return PickNewMiniGoal(miniGoalsByDifficulty[0]);
		}
		return null;
	}

	private InGameAchievement PickNewMiniGoal(InGameAchievement newGoal)
	{
		if ( newGoal == null )
		{
			return null;
		}
		
		// A goal is taken out of the pool before it joins the active list, so it is never in both.
		// Remove does nothing if the goal was not in the pool, and the goal is still activated.
		miniGoalsByDifficulty.Remove(newGoal);
		activeMiniGoals.Add(newGoal);
		newGoal.Activate();
		
		// This only logs. The extra goal stays active.
		if ( activeMiniGoals.Count > activeMiniGoalCount )
		{
			Debug.LogError("More mini goals active than activeMiniGoalCount: " + activeMiniGoalCount);
		}

		return newGoal;
	}
	
	private void PopulateMiniGoalSelectionList(InGameAchievement[] achievements)
	{
		// Reset Lists
		miniGoalsByDifficulty.Clear();
		
		// Create selection lists
		for (int i=0; i<achievements.Length; i++)
		{
			// Completed mini goals never enter the pool, so they cannot be picked again.
			if ( achievements[i].achievementType == InGameAchievement.AchievementType.MiniGoal && ! achievements[i].IsComplete() )
			{
				miniGoalsByDifficulty.Add(achievements[i]);
			}
		}
		
		// Sort by list order, then by random order index
		miniGoalsByDifficulty.Sort(delegate (InGameAchievement achievement1, InGameAchievement achievement2)
		                       {
									// Example: goals with (order, random index) of (1,5), (1,3)
									// and (2,0) sort to (1,3), (1,5), (2,0).
									int compare = achievement1.miniGoalOrder.CompareTo(achievement2.miniGoalOrder);
									if (compare == 0)
									{
	                     			 	compare = achievement1.RandomOrderIndex.CompareTo(achievement2.RandomOrderIndex);
									}
									return compare;
		                        });
	}
	
	// Serialisation Methods
	public void Initialise(InGameAchievement[] achievements)
	{
		PopulateMiniGoalSelectionList(achievements);
		RefreshMiniGoals();
	}
	
	public void Write(ref BinaryWriter writer)
	{
		if ( debugSave )
		{
			Debug.Log("InGameAchievementsMiniGoalManager.Save(): saving active goals");
		}
		
		// Active goals (list)
		writer.Write(ID_ACTIVE_GOALS);
		// Layout: the tag string, an Int32 count, that many ID strings, then the end tag. Read
		// expects exactly this.
		writer.Write(activeMiniGoals.Count);
		for ( int i=0; i<activeMiniGoals.Count; i++ )
		{
			writer.Write(activeMiniGoals[i].achievementID);
		}
		
		writer.Write(ID_MINI_GOAL_MANAGER_END);
	}
	
	public void PostLoad(InGameAchievement[] achievements)
	{
		// Deactivate any active goals that were in the achievments array (just incase!)
		DeactivateActiveMiniGoals(false);
		
		// Populate lists
		PopulateMiniGoalSelectionList(achievements);
		
		// Seek out loaded goals from available select list
		for (int i=0; i<loadedMiniGoalIDs.Count; i++)
		{
			// Goals are looked up by saved ID. An ID with no matching achievement is skipped.
			InGameAchievement goal = InGameAchievementManager.GetAchievement(loadedMiniGoalIDs[i]);
			if ( goal != null )
			{
				PickNewMiniGoal(goal);
			}
		}
		
		// Refill missing goals
		for (int i=activeMiniGoals.Count; i<activeMiniGoalCount; i++)
		{
			PickNewMiniGoal();
		}
	}

	public void Read(ref BinaryReader reader)
	{
		loadedMiniGoalIDs.Clear();
		
		bool readingData = true;
		// Strings are read until the end tag appears. Any other string is passed over, and the
		// loop goes on to the next string.
		while ( readingData )
		{
			string id = reader.ReadString();
			switch (id)
			{
			case ID_ACTIVE_GOALS:
			{
				int goalCount = reader.ReadInt32();
				for ( int i=0; i<goalCount; i++ )
				{
					string achievementID = reader.ReadString();
					loadedMiniGoalIDs.Add(achievementID);
				}
			}
				break;

			case ID_MINI_GOAL_MANAGER_END:
				readingData = false;
				break;
			}
		}
	}
	
	public void DeactivateActiveMiniGoals(bool includingCompleted)
	{
		for (int i=0;i<activeMiniGoals.Count;i++)
		{
			// Completed goals are skipped when includingCompleted is false. The Clear below still
			// drops them from the active list without returning them to the pool.
			if ( activeMiniGoals[i].IsComplete() && ! includingCompleted )
			{
				continue;
			}
			
			// Reset progress then deactivate
			activeMiniGoals[i].Reset(true, true);
			activeMiniGoals[i].Deactivate(includingCompleted);

			// Put in the first available selection slot - they are meant to be ordered!
			if ( ! miniGoalsByDifficulty.Contains(activeMiniGoals[i]) )
			{
				// Inserting at index 0 while walking forward reverses the order. Active goals A
				// then B end up as B, A at the front of the pool.
				miniGoalsByDifficulty.Insert(0, activeMiniGoals[i]);
			}
		}
		activeMiniGoals.Clear();
	}
	
	public void RefreshMiniGoals()
	{
		// The returned goals sit at the front of the pool, so refilling usually picks the same
		// goals again, in reverse order.
		DeactivateActiveMiniGoals(false);
		
		// Refill missing goals
		for (int i=activeMiniGoals.Count; i<activeMiniGoalCount; i++)
		{
			PickNewMiniGoal();
		}
	}
}
