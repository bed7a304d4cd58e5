/*
 * Reports the whole number of days since a fixed starting day as progress on one achievement, at
 * start and whenever the app resumes or regains focus.
 */
using UnityEngine;
using System;

public class RepeatOffenderAchievement : MonoBehaviour
{
    DateTime launchDay = new DateTime(2011, 11, 11);

    void Start()
    {
        CheckAchievement();
    }

    void CheckAchievement()
    {
        TimeSpan span = DateTime.Today - launchDay;  
        int days = (int)span.TotalDays;
        InGameAchievementManager.ReportAchievement("repeating_offender", days);
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
            CheckAchievement();
    }

    // This is for WP8, which doesn't trigger onapplicationpause on focus gained
    void OnApplicationFocus(bool focus)
    {
        if (focus)
            CheckAchievement();
    }
}
