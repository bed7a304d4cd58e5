/*
 * One stage of a boss fight. Initialise adds the given controller as a kill listener on each goal.
 * StartPhase starts the phase's spawners and counts the living kill goals, and each ReportDead
 * call lowers that count until the phase completes. EndPhase despawns the spawners and fires the
 * end invoker, and StartPhase returns freezeProgress to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossPhase : MonoBehaviour
{
	public InvokerComponent onPhaseBegin;
	public InvokerComponent onPhaseComplete;
	public InvokerComponent onPhaseEnd;
	public bool freezeProgress = true;
	public CharlieAnimation[] animatedPhaseComponents;
	public Health[] phaseKillGoals;
	
	private int goalsLeft;
	private bool phaseActive;
	
	private List<GameObject> killListeners = new List<GameObject>(5);
	
	
	
	public void Initialise(GameObject controller)
	{
		for (int i = 0; i < phaseKillGoals.Length; ++i)
		{
			Health phaseKillGoal = phaseKillGoals[i];
			if (phaseKillGoal == null)
				continue;
			
			// The shared list is cleared for each goal, so each goal gets its own listeners plus
			// the controller; calling Initialise twice adds the controller a second time.
			killListeners.Clear();
			if (phaseKillGoal.killListeners != null)
			{
				killListeners.AddRange(phaseKillGoal.killListeners);
			}
			killListeners.Add(controller);
			phaseKillGoal.killListeners = killListeners.ToArray();
		}
	}
	
	public bool StartPhase ()
	{
		//start spawns
		if (animatedPhaseComponents != null)
		{
			for (int i = 0; i < animatedPhaseComponents.Length; ++i)
			{
				CharlieAnimation animated = animatedPhaseComponents[i];
				
				if (animated != null)
				{
					animated.stopSpawn = false;
					animated.StartSpawn();
				}
			}
		}
		
		if (phaseKillGoals != null)
		{
			for (int i = 0; i < phaseKillGoals.Length; ++i)
			{
				Health phaseKillGoal = phaseKillGoals[i];
				if (phaseKillGoal != null)
				{
					// goalsLeft is added to rather than reset, so a count left from an earlier
					// start carries over.
					if (phaseKillGoal.Alive())
						++goalsLeft;
				}
			}
		}
		
		if (onPhaseBegin != null)
		{
			onPhaseBegin.Fire();
		}
		
		phaseActive = true;
		
		return freezeProgress;
	}
	
	public void EndPhase ()
	{
		//end spawns
		if (animatedPhaseComponents != null)
		{
			for (int i = 0; i < animatedPhaseComponents.Length; ++i)
			{
				CharlieAnimation animated = animatedPhaseComponents[i];
				
				if (animated != null)
				{
					animated.Despawn();
				}
			}
		}
		
		if (onPhaseEnd != null)
		{
			onPhaseEnd.Fire();
		}
		
		phaseActive = false;
	}
	
	public bool IsPhaseActive()
	{
		return phaseActive;
	}
	
	//return isphasedone
	public bool ReportDead()
	{
		--goalsLeft;
		// onPhaseComplete fires on every report once the count is at or below zero; with three
		// goals, a fourth report fires it again.
		if (goalsLeft <= 0)
		{
			//fire component (end the phase!)
			if (onPhaseComplete != null)
			{
				onPhaseComplete.Fire();
			}
		}
		
		//all targets dead, end phase
		return goalsLeft <= 0;
	}
}
