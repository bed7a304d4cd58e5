/*
 * Reacts to player damage and game-over death: damage resets no-damage achievements and records
 * the damage type, while game over reports analytics, plays a sound, shows and hides the game-over
 * message, may spawn a blood pool, then opens the continue or tally screen.
 */
using UnityEngine;
using System.Collections;

public class PlayerDeath : MonoBehaviour
{
	InfoMessage infoMessage;
	public string gameOverText = "游戏结束";
	public float deadMessageDelay = 0.5f;
	public AudioClip gameOverSound;

	UIMenuManager menuManager;
	string continueScreenName = "ContinueScreen";
	string tallyScreenName = "TimebombTally";

	public GameObject poolOfBlood;
	public Transform bloodPoolSpawn;
	public float bloodPoolDelay = 0.75f;
	Health.DamageType damageType;

	void Awake()
	{
		infoMessage = InfoMessage.GetInstance();
		menuManager = UIMenuManager.GetInstance();
	}

	void OnDamaged(Health.OnDamagedParameters parameters)
	{		
		// Any damage, fatal or not, resets these.
		InGameAchievementManager.ResetType(InGameAchievement.CompletionType.DamageCounter);
		InGameAchievementManager.ResetType(InGameAchievement.CompletionType.DamageCounterRecordProgress);
		InGameAchievementManager.ResetAchievement("perfect");
		// Kept so OnKill can skip the blood pool after a fall.
		damageType = parameters.damageType;
	}


	 void OnKill(bool gameOver)
	{
		if(gameOver)
		{
			AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Failed);

			InGameAchievementManager.ResetType(InGameAchievement.CompletionType.LifeCounter);
			InGameAchievementManager.ResetAchievement("invincible");
			StartCoroutine(PlayerDead());
			if(damageType!=Health.DamageType.Fall)
				Invoke("SpawnBlood",bloodPoolDelay);

			UIMenuManager.missionFailed = true;
		}
	}
	
	IEnumerator PlayerDead()
	{
		if(audio != null && gameOverSound != null)
		{
			audio.PlayOneShot(gameOverSound);
		}
		
		infoMessage.ForceHideMessage();
		float infoMessageDelay = infoMessage.Display(gameOverText, false, true);
		// Waits for the message's display time plus deadMessageDelay, then for its hide time.
		yield return new WaitForSeconds(infoMessageDelay + deadMessageDelay);
		infoMessageDelay = infoMessage.HideMessage(gameOverText);
		yield return new WaitForSeconds(infoMessageDelay);
		
		
		// && binds before ||: continues enabled outside Daily, or any Wensday activity, lead to
		// the continue screen; otherwise the tally screen opens.
		if(GameModeManager.GetEnableContinues() && ActivityManager.GetActivityType()!=ActivityType.Daily || ActivityManager.GetActivityType()==ActivityType.Wensday)
			menuManager.TransitionToMenu(continueScreenName, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		else
			menuManager.TransitionToMenu(tallyScreenName, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
	}
	
	void SpawnBlood()
	{
		ObjectPoolManager.InstantiatePooled(poolOfBlood, bloodPoolSpawn.position, Quaternion.identity);
	}
}
