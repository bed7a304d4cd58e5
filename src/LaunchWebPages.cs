/*
 * Opens store, catalogue, social and help pages with Application.OpenURL, picking store links by
 * Platforms.platform and reporting achievements for some pages. Most public instance methods just
 * forward to a static twin, so UI callbacks on a component and code without a reference reach the
 * same behaviour.
 */
using UnityEngine;
using System.Collections;

public class LaunchWebPages : MonoBehaviour
{
	public bool preferedInstance;

	// static singleton property
	private static LaunchWebPages instance = null;

	/// <summary>
	/// A component flagged preferedInstance always takes the static instance; otherwise the first
	/// one to wake claims it and later ones leave it alone.
	/// </summary>
	void Awake()
	{
		if (preferedInstance)
		{
			instance = this;
		}

		if (instance == null)
		{
			instance = this;
		}
	}

	/// <summary>
	/// The platform checks are independent ifs, so a platform other than these three opens nothing.
	/// </summary>
	public static void LaunchAppStorePageStatic()
	{
		if (Platforms.platform == Platform.GooglePlay)
		{
			Application.OpenURL("https://market.android.com/details?id=com.example.game");
		}
		if (Platforms.platform == Platform.Amazon)
		{
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.example.game/");
		}
		if (Platforms.platform == Platform.iOS)
		{
			Application.OpenURL("https://itunes.apple.com/us/app/example-game/id000000000?mt=8");
		}
	}

	public void LaunchGooglePlayStorePage()
	{
		LaunchGooglePlayStorePageStatic();
	}

	public static void LaunchGooglePlayStorePageStatic()
	{
		Application.OpenURL("http://bit.ly/example-android");
	}

	public void LaunchiOSStorePage()
	{
		LaunchiOSStorePageStatic();
	}
	
	public static void LaunchiOSStorePageStatic()
	{
		Application.OpenURL("http://bit.ly/example-ios");
	}

	public void LaunchAppStorePage()
	{
		LaunchAppStorePageStatic();
	}
	
	/// <summary>
	/// The achievement is reported before the platform check, so it counts even when no page opens
	/// on other platforms.
	/// </summary>
	public static void LaunchLanriVikMoreGamesStatic()
	{
		InGameAchievementManager.ReportAchievement("avid_gamer", 1);

		if (Platforms.platform == Platform.GooglePlay)
		{
			Application.OpenURL("http://market.android.com/developer?pub=Example+Games");
		}
		if (Platforms.platform == Platform.Amazon)
		{
			Application.OpenURL("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Example%20Games&node=2350149011");
		}
	}

	public void LaunchLanriVikMoreGames()
	{
		LaunchLanriVikMoreGamesStatic();
	}
	
	/// <summary>
	/// As with the other catalogue link, the achievement counts even when no platform matches.
	/// </summary>
	public static void LaunchPriraRiaGamesStatic()
	{
		InGameAchievementManager.ReportAchievement("avid_gamer", 1);

		if (Platforms.platform == Platform.GooglePlay)
		{
			Application.OpenURL("http://www.studio.example/appservices/moregamesandroid.html");
		}
		if (Platforms.platform == Platform.Amazon)
		{
			Application.OpenURL("http://www.studio.example/appservices/moregamesamazon.html");
		}
	}

	public void LaunchPriraRiaGames()
	{
		LaunchPriraRiaGamesStatic();
	}

	/// <summary>
	/// Reports both the community and share achievements before opening the page.
	/// </summary>
	public static void LaunchFacebookPageStatic()
	{
		string page = "http://www.facebook.com/pages/Example-Game/000000000000000";

		InGameAchievementManager.ReportAchievement("community", 1);
		InGameAchievementManager.ReportAchievement("share", 1);
		Application.OpenURL(page);
	}

	/// <summary>
	/// Waits timeout seconds, then polls each frame while the app is fullscreen, spending maxWait
	/// by the capped real-time delta. The page opens once the app is windowed or when maxWait runs
	/// out, so maxWait 2 adds up to about two seconds of waiting.
	/// </summary>
	public IEnumerator LaunchPageAfterWindowed(string page, float timeout, float maxWait)
	{
		yield return new WaitForSeconds(timeout);
		while (Screen.fullScreen && maxWait > 0)
		{
			maxWait -= DeltaRealtime.deltaRealtimeCapped;
			yield return null;
		}

		Application.OpenURL(page);
	}

	public void LaunchFacebookPage()
	{
		LaunchFacebookPageStatic();
	}

	public static void LaunchTwitterFeedStatic()
	{
		string page = "http://twitter.com/ExampleGame";

		InGameAchievementManager.ReportAchievement("community", 1);
		InGameAchievementManager.ReportAchievement("share", 1);
		Application.OpenURL(page);
	}
	
	public void LaunchTwitterFeed()
	{
		LaunchTwitterFeedStatic();
	}

	public void LaunchMacHelpAndTips()
	{
		LaunchMacHelpAndTipsStatic();
	}

	/// <summary>
	/// Private, so it is reachable only through LaunchMacHelpAndTips.
	/// </summary>
	private static void LaunchMacHelpAndTipsStatic()
	{
		string page = "http://www.studio.example/appservices/pcmachelp.html";
		
		Application.OpenURL(page);
	}

	public void LaunchSteamGreenlight()
	{
		LaunchSteamGreenlightStatic();
	}

	/// <summary>
	/// Reports its achievement before opening the page, and like the help page it is reachable only
	/// through its instance wrapper.
	/// </summary>
	private static void LaunchSteamGreenlightStatic()
	{
		string page = "http://steamcommunity.com/sharedfiles/filedetails/?id=00000000";
		InGameAchievementManager.ReportAchievement("greenlight", 1);

		Application.OpenURL(page);
	}
}
