using UnityEngine;

// This script controls the legacy award prompt,
// it handles the awarding of the coins and the popup prompt
public class LegacyAwardPrompt : MonoBehaviour {

	public UIMenu promptMenu;
	public static bool testLegacyLoad = false;
	private UIMenu returnMenu;
	private int coinsReward = 20000;
	
	private string legacyAwardName = "legacyAwardName";

	public static bool testLegacyLoadAward;

	public void AwardCoins()
	{
		Wallet.AwardCoins(legacyAwardName, coinsReward, true);
		Wallet.SaveWallet();
	}

	public void ShowPrompt()
	{
		promptMenu.TransitionToMenu(promptMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOnOnly);
	}

	public bool CheckShouldPrompt()
	{
		if (Wallet.ClaimedAward(legacyAwardName))
		{
			return false; // don't bother doing CRC verification, we've already awarded this
		}

		bool shownPrompt = false;

		// check for legacy data
		if (PlayerPrefs.HasKey("LEGACY") && PlayerPrefs.HasKey("LEGACY_CRC"))
		{
			string legacy = PlayerPrefs.GetString("LEGACY");
			string legacyCRC = PlayerPrefs.GetString("LEGACY_CRC");

			if (CRCCheckManager.CheckCRCValid(legacy, legacyCRC))
			{
				ShowPrompt();
				shownPrompt = true;
			}
		}

		return shownPrompt;
	}
}
