/*
 * Keeps the game phase in static state shared by every instance. It caches the phase name with
 * underscores replaced by spaces, for example On_Mission becomes "On Mission", for use as an
 * analytics section string.
 */
using UnityEngine;

public class AnalyticsGamePhase : MonoBehaviour {

	public enum GamePhase {
		Main_Menu_Screens,
		On_Mission,
		End_Mission_Screens,
		Pause_Screens,
	}
	
	static GamePhase currentPhase;
	/// <summary>
	/// Matches the enum's default value, so the phase and its string agree before any phase is set.
	/// </summary>
	static string currentPhaseString = GamePhase.Main_Menu_Screens.ToString().Replace('_', ' ');
	
	public static void SetNewPhaseStatic (GamePhase newPhase) {
		currentPhase = newPhase;
		
		currentPhaseString = currentPhase.ToString().Replace('_', ' ');
	}
	
	/// <summary>
	/// Forwards to the static setter, so setting the phase through any instance changes it
	/// globally.
	/// </summary>
	public void SetNewPhase (GamePhase newPhase) {
	
		SetNewPhaseStatic(newPhase);
	}
	
	public static GamePhase GetCurrentPhase() {
		return currentPhase;
	}
	
	public static string GetGamePhaseAnalyticsString() {
		return currentPhaseString;
	}
}
