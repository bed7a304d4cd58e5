/*
 * Manages anti-aliasing on platforms other than iOS, Google Play and Amazon; on those, every
 * method returns at once. Start restores the saved level, 0 by default, and SetAALevel applies and
 * saves it.
 */
using UnityEngine;

public class QualitySettignsControl : MonoBehaviour {
	
	public UIToggle[] qualityToggles;
	
	/// <summary>
	/// Static so that SetQuality can reapply the level without an instance.
	/// </summary>
	private static int aaLevel = 0;
	//------------------------
	// Use this for initialization
	void Start () 
	{
		if(Platforms.platform == Platform.iOS ||
			Platforms.platform == Platform.GooglePlay||
			Platforms.platform == Platform.Amazon) return;
		
		int aa = 0;
		if(PlayerPrefs.HasKey("ANTI_ALIASING"))
		{
			aa = PlayerPrefs.GetInt("ANTI_ALIASING",0);
		}
		
		SetAALevel(aa);
	}
	
	//------------------------
	public static void SetAALevel(int level)
	{
		if(Platforms.platform == Platform.iOS ||
			Platforms.platform == Platform.GooglePlay||
			Platforms.platform == Platform.Amazon)
        {
             return;
        }
			
		aaLevel = level;
		QualitySettings.antiAliasing = aaLevel;
		PlayerPrefs.SetInt("ANTI_ALIASING",aaLevel);
	}
	
	public static void SetQuality(int quality)
	{
		if(Platforms.platform == Platform.iOS ||
			Platforms.platform == Platform.GooglePlay||
			Platforms.platform == Platform.Amazon) return;
		
		QualitySettings.SetQualityLevel(quality,true);
		// Changing the quality level brings in that level's own anti-aliasing value, so the chosen
		// level is set again afterwards.
		QualitySettings.antiAliasing = aaLevel;
	}
}
