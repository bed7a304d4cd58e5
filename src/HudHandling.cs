/*
 * Runs in-game HUD prompts. While enabled it shakes one of four supply buttons every 10 seconds,
 * and it shows a tip button for a limited time when the static showTip is raised. It also opens
 * the weaponTryNewDlg menu so the player can try, or be recommended, a weapon they do not own.
 * Opening that dialog pauses the game, hides the pause and supply buttons, and hands the chosen
 * item to WeaponTryRecHandler. The statics bIsTrying, iDemo and curWeapon are shared with
 * DemoScreen, whose enterTally, like OnDestroy here, re-equips a tried weapon and clears the
 * trial.
 */
using Umeng;
using UnityEngine;
using UnityEngine.SceneManagement;
public class HudHandling : MonoBehaviour
{
	public static bool showDemo = false;
	public GameObject tipButton;
	private GameObject prevButton;
	private float time;
	private float tipTime;
	private float demoTime;
	public static bool showTip = false;
	/// <summary>
	/// Seconds a shake animation runs before Update stops it.
	/// </summary>
	private float intervalTime = 3;
	/// <summary>
	/// Seconds the tip button stays visible.
	/// </summary>
	private float showTipInterval = 12f;
	private float showDemoInterval = 3f;
	public GameObject[] supplyButtons = new GameObject[4];
	public GameObject pauseObj;
	private StoreItem curTryItem;
	private StoreItem recommendItem;
	/// <summary>
	/// Static so DemoScreen can read and end the trial from another component.
	/// </summary>
	public static bool bIsTrying = false;
	/// <summary>
	/// One-shot supply button index for the next randomShaking call; -1 means pick at random.
	/// </summary>
	private int specialItem = -1;

	/// <summary>
	/// Only slots 0 and 1 are filled in Awake, selected by nOldType 1 or 2.
	/// </summary>
	private StoreItem[] demos = new StoreItem[3];
	/// <summary>
	/// 0 when the dialog offers a pool weapon, otherwise the nOldType of the fixed try weapon;
	/// DemoScreen case 20 reads it.
	/// </summary>
	public static int iDemo = 0;
	public static Equipment curWeapon = null;

	public Texture[] weaponPoolTextures = new Texture[5];
	/// <summary>
	/// Pool for random try and recommend offers, filled in Awake; GetRandomIndex covers all five
	/// slots.
	/// </summary>
	private StoreItem[] weaponPoolStoreItems   = new StoreItem[5];

	public void  SetIsGame()
	{
		PauseUIControl.IsGameingNow = 1;
	} 
    private void Awake()
    {
						demos [0] = Store.GetStoreItem ("p90");
						demos [1] = Store.GetStoreItem ("light_machine_gun");
						weaponPoolStoreItems [0] = Store.GetStoreItem ("automatic_shotgun");
						weaponPoolStoreItems [1] = Store.GetStoreItem ("minigun");
						weaponPoolStoreItems [2] = Store.GetStoreItem ("plasma_rifle");
						weaponPoolStoreItems [3] = Store.GetStoreItem ("quadzooka");
						weaponPoolStoreItems [4] = Store.GetStoreItem ("auto_launcher");
	}

	public void SetCurWeapon()
	{
	}

	private void OnEnable()
    {
        // First shake two seconds after enabling, then every ten seconds. OnDisable cancels it and
        // resets the timers.
        InvokeRepeating("randomShaking", 2, 10);
    }

    private void OnDisable()
    {
        CancelInvoke("randomShaking");
        clean();
        cleanTip();
        cleanDemo();
    }

    private void clean()
    {
        // prevButton is the button whose animation may still be playing. A time of zero tells
        // Update no shake is pending.
        if (prevButton)
        {
            prevButton.GetComponent<Animation>().Stop();
            prevButton = null;
        }
        time = 0f;
    }
    private void cleanTip()
    {
        tipButton.SetActive(false);
        tipTime = 0f;
    }
    private void cleanDemo()
    {
        demoTime = 0f;
    }

    public void CreateHelpHand()
    {
    }

    /// <summary>
    /// Restarts the repeating shake with no delay so the given button shakes at once; random picks
    /// then resume every ten seconds.
    /// </summary>
    private void specialRandomShaking(int index)
    {
        CancelInvoke("randomShaking");
        specialItem = index;
        InvokeRepeating("randomShaking", 0, 10);
    }


    private StoreItem GetRandomItem()
    {
        // Random.Range with ints excludes the upper bound, so index runs 0 to 4, matching the five
        // pool slots.
        int index = UnityEngine.Random.Range(0, 5);
		return weaponPoolStoreItems[index];
    }

	private int GetRandomIndex()
	{
		return UnityEngine.Random.Range(0, 5);
	}

	public void EnableInfoMessage(bool bEnable)
	{
		InfoMessage.GetInstance().secondaryTextObject1.gameObject.SetActive(bEnable);
		InfoMessage.GetInstance().secondaryTextObject2.gameObject.SetActive(bEnable);
	}

	public void EnableOtherUI(bool bEnable)
	{
		if (pauseObj) {
			pauseObj.SetActive (bEnable);
		}
		// Needs supplyButtons to hold at least four entries.
		for (int i = 0; i < 4; i++) {
			supplyButtons [i].SetActive (bEnable);
		}
	}

	/// <summary>
	/// Opens the weapon dialog. With nOldType 1 or 2 it offers that fixed try weapon in mode 1,
	/// unless it is already owned. With nOldType 0 it picks a random unowned pool weapon. It offers
	/// that weapon as a try when nShowType is 1, and as a recommendation in mode 2 for any other
	/// value. Every early return clears the trial state.
	/// </summary>
	public void ShowDlgActivity(int nOldType, int nShowType, int nCurCapter, int nCurLevel,int nPlayCount, bool bRandom)
	{
		recommendItem = null;

		if (nOldType > 0) {
			if (demos [nOldType - 1].GetOwned ()) {

				curTryItem = null;
				iDemo = 0;
				bIsTrying = false;
				recommendItem = null;
				
				Debug.LogWarning ("you have owed the weapon");
				return;
			}
				iDemo = nOldType;
				EnableOtherUI (false);
						curTryItem = demos [nOldType - 1];
						// Pauses only when not already paused, so PauseStatic is not issued twice.
						if (!PauseGameControl.Paused) {
							PauseGameControl.PauseStatic ();
						}
						UIMenuManager.GetInstance ().TransitionToMenu ("weaponTryNewDlg", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
						UIMenu recMenu = UIMenuManager.GetInstance ().GetMenu ("weaponTryNewDlg");
						if (recMenu) {
							WeaponTryRecHandler WhRec = recMenu.gameObject.GetComponent<WeaponTryRecHandler> ();
							if (WhRec) {
								WhRec.InitAllData (nOldType, 1, 0, curTryItem, this);
								InfoMessage.GetInstance ().Hide ();
							}
						}
		} else {

			if (IsOwnAllRecommendWeapon ()) 
			{
				Debug.Log ("you have owned all the recommended weapons");
				curTryItem = null;
				iDemo = 0;
				bIsTrying = false;
				recommendItem = null;
				return;
			}


			Debug.LogWarning ("HudHandling ShowDlg");
			int nRandomIndex = GetRandomIndex ();
			StoreItem tmpCurItem = weaponPoolStoreItems [nRandomIndex];
			// Ends because IsOwnAllRecommendWeapon just confirmed at least one unowned pool item.
			// With a single one left, each draw has a 1-in-5 chance of hitting it.
			while (tmpCurItem.GetOwned ()) 
			{
				nRandomIndex = GetRandomIndex ();
				tmpCurItem = weaponPoolStoreItems [nRandomIndex];
			}

			if (tmpCurItem.GetOwned ()) {
				curTryItem = null;
				iDemo = 0;
				bIsTrying = false;
				recommendItem = null;

				Debug.LogWarning ("you have owed the weapon");
				return;
			}

			if (nShowType == 1) {
				
				iDemo = 0;
				curTryItem = tmpCurItem;
				
				EnableOtherUI (false);
				
				
				if (!PauseGameControl.Paused) {
					PauseGameControl.PauseStatic ();
					Debug.LogWarning ("Pause game");
				}

				UIMenuManager.GetInstance ().TransitionToMenu ("weaponTryNewDlg", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
				UIMenu menu = UIMenuManager.GetInstance ().GetMenu ("weaponTryNewDlg");
				if (menu) {
					WeaponTryRecHandler WhRec = menu.gameObject.GetComponent<WeaponTryRecHandler> ();
					if (WhRec) {
						// The handler gets mode 1 and the pool index. The mode 2 branch below
						// passes recommendItem and leaves curTryItem null.
						WhRec.InitAllData (0, 1, nRandomIndex, curTryItem, this);
						InfoMessage.GetInstance ().Hide ();
					}
				}
			} else {
				curTryItem = null;
				iDemo = 0;
				recommendItem = tmpCurItem;

				EnableOtherUI (false);
				
				
				if (!PauseGameControl.Paused) {
					PauseGameControl.PauseStatic ();
					Debug.LogWarning ("Pause game");
				}

				UIMenuManager.GetInstance ().TransitionToMenu ("weaponTryNewDlg", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
				UIMenu menu = UIMenuManager.GetInstance ().GetMenu ("weaponTryNewDlg");
				if (menu) {
					WeaponTryRecHandler WhRec = menu.gameObject.GetComponent<WeaponTryRecHandler> ();
					if (WhRec) {
						WhRec.InitAllData (0, 2, nRandomIndex, recommendItem, this);
						InfoMessage.GetInstance ().Hide ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Matches ShowDlgActivity for nOldType above zero and for nShowType 1. For any other nShowType
	/// it still picks an unowned weapon but then shows nothing.
	/// </summary>
	public void ShowDlg(int nOldType, int nShowType, int nCurCapter, int nCurLevel,int nPlayCount, bool bRandom)
	{
		recommendItem = null;
		
		if (nOldType > 0) {
			if (demos [nOldType - 1].GetOwned ()) {
				
				curTryItem = null;
				iDemo = 0;
				bIsTrying = false;
				recommendItem = null;
				return;
			}
			iDemo = nOldType;
			EnableOtherUI (false);
			curTryItem = demos [nOldType - 1];
			if (!PauseGameControl.Paused) {
				PauseGameControl.PauseStatic ();
			}
			UIMenuManager.GetInstance ().TransitionToMenu ("weaponTryNewDlg", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
			UIMenu menu = UIMenuManager.GetInstance ().GetMenu ("weaponTryNewDlg");
			if (menu) {
				WeaponTryRecHandler WhRec = menu.gameObject.GetComponent<WeaponTryRecHandler> ();
				if (WhRec) 
				{
					WhRec.InitAllData (nOldType, 1, 0, curTryItem, this);
					InfoMessage.GetInstance ().Hide ();
				}
			}
		} else {
			
			if (IsOwnAllRecommendWeapon ()) 
			{
				Debug.Log ("you have owned all the recommended weapons");
				curTryItem = null;
				iDemo = 0;
				bIsTrying = false;
				recommendItem = null;
				return;
			}
			
			
			Debug.LogWarning ("HudHandling ShowDlg");
			int nRandomIndex = GetRandomIndex ();
			StoreItem tmpCurItem = weaponPoolStoreItems [nRandomIndex];
			while (tmpCurItem.GetOwned ()) 
			{
				nRandomIndex = GetRandomIndex ();
				tmpCurItem = weaponPoolStoreItems [nRandomIndex];
			}
			
			if (tmpCurItem.GetOwned ()) {
				curTryItem = null;
				iDemo = 0;
				bIsTrying = false;
				recommendItem = null;
				
				Debug.LogWarning ("you have owed the weapon");
				return;
			}
			
			if (nShowType == 1) {
				
				iDemo = 0;
				curTryItem = tmpCurItem;
				

				EnableOtherUI (false);


				if (!PauseGameControl.Paused) {
					PauseGameControl.PauseStatic ();
					Debug.LogWarning ("Pause game");
				}

				UIMenuManager.GetInstance ().TransitionToMenu ("weaponTryNewDlg", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
				UIMenu menu = UIMenuManager.GetInstance ().GetMenu ("weaponTryNewDlg");
				if (menu) {
					WeaponTryRecHandler WhRec = menu.gameObject.GetComponent<WeaponTryRecHandler> ();
					if (WhRec) {
						WhRec.InitAllData (0, 1, nRandomIndex, curTryItem, this);
						InfoMessage.GetInstance ().Hide ();
					}
				}
			} 
		}
	}

	/// <summary>
	/// True only when every pool item is owned; an empty pool also gives true.
	/// </summary>
	private bool IsOwnAllRecommendWeapon()
	{
		for (int i = 0; i < weaponPoolStoreItems.Length; i++) 
		{
			if(!weaponPoolStoreItems[i].GetOwned ())
			{
				return false;
			}
		}
		
		return true;
	}

	public void Try()
    {
	}

	public void CancelRecommend()
	{
	}

	public void Recommend()
	{
    }

	/// <summary>
	/// Focuses the StoreWeapons menu on recommendItem when that menu and its StoreMenu component
	/// exist.
	/// </summary>
	private void JustStorePos()
	{
		UIMenu menu = UIMenuManager.GetInstance().GetMenu("StoreWeapons");
		if (menu != null)
		{
			StoreMenu storeMenu = (StoreMenu)menu.gameObject.GetComponent("StoreMenu");
			if (storeMenu != null)
			{
				storeMenu.SetFocusOnItem (recommendItem);
			}
		}
	}

    /// <summary>
    /// Stops the previous shake, animates one supply button, and stamps time so Update ends the
    /// shake after intervalTime.
    /// </summary>
    private void randomShaking()
    {
        clean();

        int index = specialItem;
        if (index < 0)
        {
            // Random.value can be exactly 1, so rand spans 0–100. Example: 0.6 gives 60, and 60/25
            // = 2; 1.0 gives 100, and 100/25 = 4, clamped to 3. Indices 0–3 each cover 25 values,
            // and the last also takes 100.
            int rand = (int)(UnityEngine.Random.value * 100);
			index = Mathf.Min(rand / 25, supplyButtons.Length - 1);
        }
        else
        {
            // A special index is used once, then random picks return.
            specialItem = -1;
        }

        GameObject supplyButton = supplyButtons[index];
        prevButton = supplyButton;
        supplyButton.GetComponent<Animation>().Play();

        time = Time.timeSinceLevelLoad;
    }

    private void Update()
    {
        // After a failure everything is reset every frame and no tip is shown.
        if (UIMenuManager.missionFailed)
        {
            clean();
            cleanTip();
            cleanDemo();
            return;
        }

        if (showTip)
        {
            // Cleared at once so each raise shows the tip only once; it also shakes supply button
            // 2.
            showTip = false;
            tipButton.SetActive(true);
            tipTime = Time.timeSinceLevelLoad;
            specialRandomShaking(2);
        }

        if ((time > 0) && (Time.timeSinceLevelLoad - time > intervalTime))
        {
            clean();
        }

        if ((tipTime > 0) && (Time.timeSinceLevelLoad - tipTime > showTipInterval))
        {
            cleanTip();
        }
    }

    /// <summary>
    /// Ends a trial if the HUD is destroyed during it, equipping the tried weapon when it is not
    /// already equipped.
    /// </summary>
    private void OnDestroy()
    {
		Debug.Log ("HudHandingOnDestroy");
		if (bIsTrying) {
			if (curWeapon) {
				if (!curWeapon.IsEquipped ()) {
					curWeapon.Equip (true);
				}
				curWeapon = null;
			}
			bIsTrying = false;
		}
    }
}
