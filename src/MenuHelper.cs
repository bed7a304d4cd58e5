/*
 * Instance methods that forward to static or singleton game services, so menu objects can reach
 * pause, audio, cursor, quality, rating, level, info message and store actions through one
 * component. Each method does nothing beyond the forward, except the two resolution setters, which
 * skip when no resolution control exists.
 */
using UnityEngine;

public class MenuHelper : MonoBehaviour
{
	public void ShowMiniGoalsMain()
	{
		// Depends on the mini goal menu having woken and set its instance.
		InGameMiniGoalMenu.GetInstance().ShowMiniGoalsMain();
	}
	
	public void UpdateAchievementMenu()
	{
		// Does nothing until the achievement menu has been built.
		InGameAchievementMenu.UpdateAchievementItemsIfInitialisedStatic();
	}
	
	public void SetCursorState(PCCustomCursor.CursorState state)
	{
		PCCustomCursor.SetCursorStateStatic(state);
	}
	
	public void TurnOnCursor(bool save)
	{
		PCCustomCursor.TurnOnCursorStatic(save);
	}
	
	public void TurnOffCursor(bool save)
	{
		PCCustomCursor.TurnOffCursorStatic(save);
	}
	
	public void SetAnalyticsGamePhase(AnalyticsGamePhase.GamePhase phase)
	{
		AnalyticsGamePhase.SetNewPhaseStatic(phase);
	}
	
	public void LaunchNextLevel(bool retainData, float minLoadDelay, bool showMessage)
	{
		MissionControl.GetInstance().LaunchNextLevel(retainData, minLoadDelay, showMessage);
	}
	
	public void ShowInfoMessage()
	{
		InfoMessage.GetInstance().Show();
	}
	
	public void HideInfoMessage()
	{
		InfoMessage.GetInstance().Hide();
	}

	public void InfoMessageInstantOff()
	{
		InfoMessage.GetInstance().InstantOff();
	}

	public void PauseGame(bool pauseSound)
	{
		PauseGameControl.PauseStatic(true, pauseSound);
	}
	
	public void UnpauseGame()
	{
		PauseGameControl.UnpauseStatic();
	}
	
	public void QuitGame()
	{
		MissionControl.GetInstance().QuitGame();
	}
	
	/// <summary>
	/// Each rating choice records the answer and then returns to the menu.
	/// </summary>
	public void RateIt()
    {
        ReviewApp.RateItNowStatic();
        ReviewApp.ReturnToMenuStatic();
    }

    public void RateItNever()
    {
        ReviewApp.NeverPromptRateAgainStatic();
        ReviewApp.ReturnToMenuStatic();
    }

    public void RateItRemindMe()
    {
        ReviewApp.RemindMeLaterStatic();
        ReviewApp.ReturnToMenuStatic();
    }
	
	public void MuteAllSound(bool mute)
	{
		AudioVolumeControl.GetInstance().MuteAllSound(mute);
	}
	
	public void MuteMusic(bool mute)
	{
		AudioVolumeControl.GetInstance().MuteMusic(mute);
	}
	
	public void SetMusicVolume(float volumePercent)
	{
		AudioVolumeControl.GetInstance().SetMusicVolume(volumePercent);
	}
	
	public void SetAllVolume(float volumePercent)
	{
		AudioVolumeControl.GetInstance().SetVolume(volumePercent, true);
	}
	
	public void AndroidSetLowRes()
	{
		// The resolution control can be absent, so both resolution setters check for null.
		AndroidResolutionControl control = AndroidResolutionControl.GetInstance();
		
		if (control != null)
		{
			control.SetLowRes();
		}
	}
	
	public void AndroidSetHighRes()
	{
		AndroidResolutionControl control = AndroidResolutionControl.GetInstance();
		
		if (control != null)
		{
			control.SetHighRes();
		}
	}
	
	public void SetGraphicsQuality(int quality)
	{
		QualitySettignsControl.SetQuality(quality);
	}
	
	public void SetGraphicsAALevel(int level)
	{
		QualitySettignsControl.SetAALevel(level);
	}
	
	public void StoreNotificationUIDismiss()
	{
		NotificationManager.GetInstance().storeItemNotification.Dismiss();
	}

	public void LoadStoreMenuAsync(UIMenu menu, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption)
	{
		// This overload passes null as the focus item.
		StoreMenu.LoadMenuAsyncStatic(menu, stackOption, tranitionOption, null);
	}
	
	public void LoadStoreMenuAsync(UIMenu menu, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption, StoreItem focusItem)
	{
		StoreMenu.LoadMenuAsyncStatic(menu, stackOption, tranitionOption, focusItem);
	}
}
