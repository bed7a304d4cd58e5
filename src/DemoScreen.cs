/*
 * Drives a gift-pack purchase screen chosen by LibaoID. OnEnable fills demos with the pack's store
 * items and sets nBonusCount. It also picks the buy-button texture from the Umeng config value
 * "LibaoChangge". buyItem then starts a special purchase on demos[0] with payCallbackex as its
 * callback, so OnEnable must have run for the current LibaoID first. On success payCallbackex
 * grants each pack's item quantities, records a PlayerPrefs flag for some packs, and closes the
 * screen or moves to the score tally; it then adds the callback's extra coins and saves the
 * wallet.
 */
using Umeng;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DemoScreen : MonoBehaviour
{
    public enum ShowTimes
    {
        OnlyOne,
        Repeat
    }

    /// <summary>
    /// Set to true in each pack case of payCallbackex and reset to false right after the switch, so
    /// it reads true only while the calls inside that case run.
    /// </summary>
    public static bool isLibaoPurchaseSuccess = false;

    private StoreItem curItem;
    /// <summary>
    /// Up to five items per pack. Slots a pack does not use are set to null, and payCallbackex
    /// touches only the slots its own case filled.
    /// </summary>
    private StoreItem[] demos = new StoreItem[5];
    public Material BuyMaterial;
    public Material DianJiBuy;
    /// <summary>
    /// Last try-weapon index handled by case 20, used to skip rebuilding when HudHandling.iDemo has
    /// not changed.
    /// </summary>
    private int iDemo = 0;
    /// <summary>
    /// Purchase id sent instead of LibaoID when LibaoID is 20: 8 for the first try weapon, 9 for
    /// the second.
    /// </summary>
    private int code;
    /// <summary>
    /// Bonus coin amount handed to the purchase for the current pack, e.g. 5000 for pack 14 and
    /// zero for packs 15 and 16.
    /// </summary>
    private int nBonusCount = 0;
    public int LibaoID = 0;
    /// <summary>
    /// Only indices 0 and 2 are read: 2 when the config value is "LJLQ", and 0 for "DJGM" or any
    /// other value.
    /// </summary>
    public Texture[] Buyicon = new Texture[3];
    /// <summary>
    /// Runs each time the screen is shown. A LibaoID other than 13–17 or 20 leaves demos, code and
    /// nBonusCount as they were.
    /// </summary>
    private void OnEnable()
    {
		switch(LibaoID){
		    case 13:
                demos[0] = Store.GetStoreItem("continues_1");
                demos[1] = null;
                demos[2] = null;
                demos[3] = null;
                demos[4] = null;
			    nBonusCount = 1000;
                Debug.Log("youmengcanshu: " + Umeng.Analytics.GetConfigParamForKey("LibaoChangge"));
				// Pack 13 alone changes BuyMaterial; packs 14–17 apply the same rule to DianJiBuy.
				if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "DJGM")
				{
					BuyMaterial.mainTexture = Buyicon[0];
				}
				else if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "LJLQ")
				{
					BuyMaterial.mainTexture = Buyicon[2];
				}
				else
				{
					BuyMaterial.mainTexture = Buyicon[0];
				}
			    break;
			case 14:
                demos[0] = Store.GetStoreItem("turtle");
                demos[1] = Store.GetStoreItem("p90");
                demos[2] = Store.GetStoreItem("turtle_hat");
                demos[3] = null;
                demos[4] = null;
			    nBonusCount = 5000;
				    if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "DJGM")
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
				    else if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "LJLQ")
				    {
					    DianJiBuy.mainTexture = Buyicon[2];
				    }
				    else
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
                break;
            case 15:
                demos[0] = Store.GetStoreItem("continues_1");
                demos[1] = null;
                demos[2] = null;
                demos[3] = null;
                demos[4] = null;
                nBonusCount = 0;
				    if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "DJGM")
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
				    else if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "LJLQ")
				    {
					    DianJiBuy.mainTexture = Buyicon[2];
				    }
				    else
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
                break;
            case 16:
                demos[0] = Store.GetStoreItem("air_strike_1");
                demos[1] = Store.GetStoreItem("continues_1");
                demos[2] = Store.GetStoreItem("bonus_bullets_1");
                demos[3] = Store.GetStoreItem("hero_time_1");
                demos[4] = Store.GetStoreItem("robo_mayhem_1");
                nBonusCount = 0;
				    if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "DJGM")
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
				    else if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "LJLQ")
				    {
					    DianJiBuy.mainTexture = Buyicon[2];
				    }
				    else
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
                break;
            case 17:
                demos[0] =Store.GetStoreItem("rambro");
                demos[1] =Store.GetStoreItem("headband");
                demos[2] =Store.GetStoreItem("plasma_rifle");
                demos[3] = Store.GetStoreItem("continues_1");
                demos[4] = null;
                nBonusCount = 10000;
				    if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "DJGM")
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
				    else if (Umeng.Analytics.GetConfigParamForKey("LibaoChangge") == "LJLQ")
				    {
					    DianJiBuy.mainTexture = Buyicon[2];
				    }
				    else
				    {
					    DianJiBuy.mainTexture = Buyicon[0];
				    }
                break;
			case 20:
					  // Rebuilds only while a weapon is being tried and the HUD's demo index is
					  // new. Example: HudHandling.iDemo 2 with iDemo 0 gives demos[0] =
					  // light_machine_gun, code 9 and icon StoreItemIconsT[1]; a later enable with
					  // the index still 2 keeps them. An index other than 1 or 2 still changes the
					  // icon but keeps the earlier demos[0] and code.
					  if(HudHandling.bIsTrying && HudHandling.iDemo > 0 && HudHandling.iDemo != iDemo)
					  {
						  iDemo = HudHandling.iDemo;
						  if(iDemo == 1)
						  {
							  demos[0] = Store.GetStoreItem("p90");
							  code = 8;
						  }
						  else if(iDemo == 2)
						  {
							  demos[0] = Store.GetStoreItem("light_machine_gun");
							  code = 9;
						  }

						  StoreItemIconsM.mainTexture = StoreItemIconsT[iDemo - 1];
					  }
				  break;
                
        }

    }



    // Buy button has been clicked, so buy the current item
    public void buyItem()
    {
		// Pack 20 sends the try-weapon code with no bonus. Every other pack sends its own id and
		// nBonusCount, e.g. pack 17 sends 17 and 10000.
		if(LibaoID == 20)
		{
			demos[0].StartSpecialPurchaseEx(code,payCallbackex,0);
		}
		else
		{
			demos[0].StartSpecialPurchaseEx(LibaoID, payCallbackex,nBonusCount);
		}
 }

    /// <summary>
    /// Static flag set to 1 by enterTally.
    /// </summary>
    public static int isshowpackge2 = 0;
    public int package1time = 0;
    public int package2time = 0;
    public int package5time = 0;
    /// <summary>
    /// Static flag set back to 1 by changepackge5.
    /// </summary>
    public static int isshowpackge5 = 1;

    public static int isFirstInGame = 0;

    public ShowTimes showtimes = ShowTimes.OnlyOne;
    /// <summary>
    /// Receives the store's purchase result. Any value above zero counts as success, and a failure
    /// changes nothing. The extraBonus argument, not nBonusCount, is what goes into the wallet.
    /// </summary>
    private void payCallbackex(int success, int extraBonus)
    {
        MonoBehaviour.print("DemoScreen: payCallback->" + success);
        if (success > 0)
        {
            switch (LibaoID)
            {
                case 13:
                    isLibaoPurchaseSuccess = true;
					if(nativeJNI.GetInstance().is360Channel)
					{
						nativeJNI.GetInstance().QhStatPropPay(13);
					}
                    // Pack 13 grants three of its single item.
                    demos[0].PurchaseSuccessful(3);
                    nBonusCount = 1000;
                    PlayerPrefs.SetInt("package1time", 1);
                    PauseGameControl.UnpauseStatic();
                    // Packs 13, 15, 16 and 17 unpause and pop back to the previous menu.
                    UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
                    break;
                // Pack 14 grants one of each of its three items and moves to the score tally
                // instead of popping; it does not call UnpauseStatic here.
                case 14:
                    isLibaoPurchaseSuccess = true;
					if(nativeJNI.GetInstance().is360Channel)
					{
						nativeJNI.GetInstance().QhStatPropPay(14);
					}
                    demos[0].PurchaseSuccessful(1);
                    demos[1].PurchaseSuccessful(1);
                    demos[2].PurchaseSuccessful(1);
                    nBonusCount = 5000;
                    PlayerPrefs.SetInt("package2time", 1);
                    enterTally();
                    break;
				case 15:
                    isLibaoPurchaseSuccess = true;
					if(nativeJNI.GetInstance().is360Channel)
					{
						nativeJNI.GetInstance().QhStatPropPay(15);
					}
                    // Pack 15 grants 30 of continues_1. Like pack 16, it records no PlayerPrefs
                    // flag.
                    demos[0].PurchaseSuccessful(30);
                    PauseGameControl.UnpauseStatic();
				    UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
                    break;
                 case 16:
                    isLibaoPurchaseSuccess = true;
					if(nativeJNI.GetInstance().is360Channel)
					{
						nativeJNI.GetInstance().QhStatPropPay(16);
					}
                    // Ten of each of the five items.
                    demos[0].PurchaseSuccessful(10);
                    demos[1].PurchaseSuccessful(10);
                    demos[2].PurchaseSuccessful(10);
                    demos[3].PurchaseSuccessful(10);
                    demos[4].PurchaseSuccessful(10);
                    PauseGameControl.UnpauseStatic();
                    UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
                    break;
                case 17:
                    isLibaoPurchaseSuccess = true;
					if(nativeJNI.GetInstance().is360Channel)
					{
						nativeJNI.GetInstance().QhStatPropPay(17);
					}
                    demos[0].PurchaseSuccessful(1);
                    demos[1].PurchaseSuccessful(1);
                    demos[2].PurchaseSuccessful(1);
                    // The fourth slot, continues_1, gets ten while the other three get one each.
                    demos[3].PurchaseSuccessful(10);
                    nBonusCount = 10000;
                    PlayerPrefs.SetInt("package5time", 1);
                    PauseGameControl.UnpauseStatic();
                    UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
                    break;

                case 20:
					// Try-weapon purchase: grants one unit and unpauses, then enterTally ends the
					// trial and shows the score tally.
					demos[0].PurchaseSuccessful(1);
                    PauseGameControl.UnpauseStatic();
                    enterTally();
                    break;
            }



            // Reached for every success, including pack 20 and any LibaoID the switch does not
            // match.
            isLibaoPurchaseSuccess = false;
            Wallet.AddCoins(extraBonus);
            Wallet.SaveWallet();
        }
    }

    /// <summary>
    /// Ends any weapon trial and jumps to the score tally. A tried weapon that is still unequipped
    /// gets equipped, then HudHandling's curWeapon and bIsTrying are cleared so
    /// HudHandling.OnDestroy does not repeat it. Logs an analytics event tagged with the current
    /// level index, then opens ScoreTally with the Clear stack option.
    /// </summary>
    public void enterTally()
    {
        isshowpackge2 = 1;
        
        if (HudHandling.bIsTrying)
        {
            if (HudHandling.curWeapon)
            {
                if (!HudHandling.curWeapon.IsEquipped())
                {
                    HudHandling.curWeapon.Equip(true);
                }

                HudHandling.curWeapon = null;
            }
            HudHandling.bIsTrying = false;
        }
        UIMenuManager menuManager = UIMenuManager.GetInstance();

        AnalyticsManager.OnEventSection(string.Empty, "level:" + Application.loadedLevel, "ui_suc_8", string.Empty);

        menuManager.TransitionToMenu("ScoreTally", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
    }

    public void changepackge5()
    {
        isshowpackge5 = 1;
    }
    public void OnBackBtnClick()
    {
        // Closing without buying unpauses before popping, as the successful pack paths do.
        PauseGameControl.UnpauseStatic();
        UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
    }

    public Material StoreItemIconsM;
    public Texture[] StoreItemIconsT;

    /// <summary>
    /// Single-item callback: on success grants curItem's purchaseQuantity, then unpauses and pops
    /// the screen whatever the result.
    /// </summary>
    private void payCallback(int success)
    {
        MonoBehaviour.print("DemoScreen: payCallback->" + success);
        if (success > 0)
        {
            curItem.PurchaseSuccessful(curItem.purchaseQuantity);
        }

        PauseGameControl.UnpauseStatic();
        UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
    }
}
