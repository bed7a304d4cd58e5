using UnityEngine;

public class AchievementCounter : MonoBehaviour {
	// this class uses InGameAchievementManager to fill in a text counter with the number of completed achievements of      
	// a given set of criteria 
	private int completedCount;	// number of completed achievements within displayType and displayCategory
	private int totalCount;		// total number of achievements within displayType and displayCategory
	public TextMesh text;		// the text mesh we are putting the counter into as a string (i.e. "27/36")
	
	// For more about these options, see the comments in InGameAchievement.cs
	public InGameAchievement.AchievementCategory displayCategory = InGameAchievement.AchievementCategory.All;
	public InGameAchievement.AchievementType displayType = InGameAchievement.AchievementType.All;
	public bool countActiveMiniGoals = true; // whether to count mini goals that are currently being tracked on the hud
	
	// Use this for initialisation
	void Start () {
		SetValues ();
	}
	
	void OnEnable () {
		
		// whenever we are enabled, reset our values and setup calls
		// to SetValues whenever we get an event from InGameAchievementManager 
		SetValues ();
		
		InGameAchievementManager.onAchievementCompleted += SetValues;
		InGameAchievementManager.onAchievementDataLoaded += SetValues;
		InGameAchievementManager.onAchievementsReset += SetValues;
	}
	
	void OnDisable () {
		// when disabled, stop reacting to pings from InGameAchievementManager
		InGameAchievementManager.onAchievementCompleted -= SetValues;
		InGameAchievementManager.onAchievementDataLoaded -= SetValues;
		InGameAchievementManager.onAchievementsReset -= SetValues;
	}
	
	// calculate the number of achievements of the given type and category that are completed,
	// and the total number of achievements of the given type and category
	void SetValues () {
		
		InGameAchievement[] achievements = InGameAchievementManager.GetAchievements ();
		
		totalCount = 0;
		completedCount = 0;
		
		if (achievements != null) {
			
			for (int i = 0; i < achievements.Length; i++) {
				
				// first check the achievement is within the given category
				if (achievements[i].category == displayCategory || 
						displayCategory == InGameAchievement.AchievementCategory.All || 
						achievements[i].category == InGameAchievement.AchievementCategory.All) {
			    	
					// then check the achievement is of the given type
					if (achievements[i].achievementType == displayType ||
						displayType == InGameAchievement.AchievementType.All || 
						achievements[i].achievementType == InGameAchievement.AchievementType.All) {
					
				    	// if it is, add it to the total, and the completed total if it is complete
					    totalCount++;
				    	if (achievements[i].IsComplete()) {
							
							// exclude the active mini goals from the completed list if indicated
							bool tallyCompleted = true;
							if (achievements[i].achievementType == InGameAchievement.AchievementType.MiniGoal && countActiveMiniGoals == false) {
								
								InGameAchievement[] activeMiniGoals = InGameAchievementManager.GetActiveMiniGoals();
								
								for (int j = 0; j < activeMiniGoals.Length; j++) {
									if (activeMiniGoals[j] == achievements[i]) {
										tallyCompleted = false;
										break;		
									}
								}
							}
							
							if (tallyCompleted) {
								completedCount++;
							}
						}
					}
				}
			}
		}
		
		// set the text counter with the updated values
		SetText ();
		
	}
	
	// display the achievement counter text as "completed/total"
	void SetText () {
		
		text.text = Mathf.Min (completedCount, totalCount) + "/" + totalCount;
		
	}
	
	// called when a mini goal is checked off in the mini goal bar
	public void OnMiniGoalCheckedOff () {
		
		// increase the number of completed achievements and set the text 
		completedCount++;
		SetText ();
		
	}
}
