/// <summary>
/// Contract for leaderboard services: reporting long scores per board ID, viewing, saving reports
/// and fetching online scores.
/// </summary>
interface Leaderboards
{
	void ReportScore(long score, string gameLeaderboardId);
	void ViewLeaderboards();

	void ViewLeaderboard(string gameLeaderboardID);
	bool Available();
	
	void OnEnable();
	void OnDisable();
	
	void SaveScoreReports();
	
	void RetrieveOnlineScores(string gameLeaderboardID);
	void RetrieveOnlineScoresForPlayer();
}
