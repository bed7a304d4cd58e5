/*
 * Forwards a chosen game mode and starting level to the static GameModeManager.
 */
using UnityEngine;

public class GameModeSelector : MonoBehaviour 
{	
	public void SetMode(GameModes mode)
	{
		GameModeManager.SetGameMode(mode);
	}
	
	public void SetInitialLevel(int level)
	{
		GameModeManager.SetInitialLevel(level);
	}
}
