/// <summary>
/// Contract for achievement services: enable hooks, percentage progress reports, viewing, fetching
/// player progress and resetting all.
/// </summary>
interface Achievements
{
	void OnEnable();
	void OnDisable();
	void ReportAchievement(string achievementID, float percentage, bool notification);
	bool Available();
	void ViewAchievements();
	void RetrieveOnlineAchievementsForPlayer();
	void ResetAll();
}
