/*
 * Opens the platform leaderboard and achievement screens and resets achievement progress.
 * References are cached in Start, so these methods should only be called after Start has run. Each
 * view call first flags the music controller so its default-track auto-start stays paused while
 * the overlay is open.
 */
using UnityEngine;

public class LeaderboardLauncher : MonoBehaviour {
	
	
	private LeaderboardManager 		leaderboardManager;
	private MusicController 		musicController;
	
	// Use this for initialization
	void Start () 
	{	
		leaderboardManager = LeaderboardManager.GetInstance();
		musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MusicController>();
	}
	
	public void LaunchLeaderboardsForCurrentLevel()
	{
		// The manager may be absent; every entry point returns silently in that case.
		if(leaderboardManager == null)
			return;
		
		if (musicController != null)
			musicController.LeaderboardsActivated(true);
		
		leaderboardManager.ViewLeaderboardsForCurrentLevel();
	}
	
	public void LaunchLeaderboards()
	{
		if(leaderboardManager == null)
			return;
		
		if (musicController != null)
			musicController.LeaderboardsActivated(true);
		
		leaderboardManager.ViewLeaderboards();
	}
	
	public void LaunchAchievements ()
	{	
		if(leaderboardManager == null)
			return;
		
		if (musicController != null)
			musicController.LeaderboardsActivated(true);
		
		leaderboardManager.ViewAchievements();
	}
	
	public void ResetAchievements ()
	{
		if(leaderboardManager == null)
			return;
		
		leaderboardManager.ResetAchievements();
		// Clears both the platform-side achievements and the locally saved in-game clear data,
		// with no effect on music state.
		InGameAchievementManager.ResetAllClearSaveData();
	}

}
