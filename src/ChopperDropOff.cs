/*
 * Runs the level-opening helicopter drop-off. OnPostLoad, registered in Awake, caches the player,
 * camera, HUD menus and counters and disables player movement and shooting. Start reads that
 * cached state, so the post-load callback must run first. Start resets per-level state, then
 * either drops the hero instantly or parents the hero model and camera to the chopper's attach
 * nodes. A received OnChopperDropOff message then records play counts, may open a purchase prompt
 * or tutorial dialog, and runs DropOffHero. DropOffHero hands back control, plays the fly-away
 * clip and deactivates the chopper when the clip ends.
 */
using UnityEngine;
using System.Collections;


public class ChopperDropOff : MonoBehaviour
{
	public AnimationClip chopperFlyAwayAnimation;
	public string cameraAttachNodeName = "CameraAttachNode";
	public string heroModelAttachNodeName = "HeroAttatchPoint";
	public bool instantDropOff;
	
	public UIElementEnabler timebombTimerEnabler;
	public UIElementEnabler runEnabler;
	public UIElementEnabler actionEnabler;
	public UIElementEnabler skipEnabler;
	
	private Transform heroModelAttachNode;
	private Transform heroModelNode;
	private Transform heroModelDefaultParent;
	private Transform heroNode;
	
	private Transform cameraAttachNode;
	private Transform cameraNode;
	private Transform cameraParentNode;
	
	private FollowXYZ cameraFollowYNode;
	
	private PlayerMovement heroMovement;
	private PlayerShooting heroShooting;
	
	private UIMenuManager uiMenuManager;
	private UIMenu hudMenu;
	private UIMenu hudPauseOnlyMenu;	
	private ComboCounter comboCounter;
	private ScoreCounter scoreCounterController;
	
	private PersistantLevelDataManager levelData;
	private string hudMenuName = "HUD";
	private string hudPauseOnlyMenuName = "HUDPauseOnly";
	
	private MissionControl missionControl;
	
	private InfoMessage infoMessage;
	
	public bool onMission = true;
	
	private void TakeOffAnimationEvent()
	{
	}
	
	private void Awake()
	{
		// Paired with the unregister in OnDestroy, so the callback never targets a destroyed
		// object.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		cameraAttachNode = transform.FindChildRecursive(cameraAttachNodeName);
		
		heroModelAttachNode = transform.FindChildRecursive(heroModelAttachNodeName);
		
		levelData = PersistantLevelDataManager.GetInstance();


		// Import player clothing state. 
		if (PlayerPrefs.HasKey("TaoZhuangNumber"))
		{
			if (PlayerPrefs.GetInt("TaoZhuangNumber") == 3)
			{
				Store.GetStoreItem("tuxedo").SetEquip();
			}
			else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 4)
			{
				Store.GetStoreItem("turtle").SetEquip();
			}
			else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 5)
			{
				Store.GetStoreItem("rambro").SetEquip();
			}
			else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 0)
			{
				Store.GetStoreItem("standard_skin").SetEquip();
			}

			else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 1)
			{
				Store.GetStoreItem("lenny").SetEquip();
			}
			
			else if (PlayerPrefs.GetInt("TaoZhuangNumber") == 2)
			{
				Store.GetStoreItem("camo_desert").SetEquip();
			}
		}

		GameObject playerRoot = CachedUniqueTagObjectMap.GetObject("Player");	

		// Each lookup is null-guarded, so repeated post-load calls keep the first references.
		// These include the model's default parent, captured before the model is moved onto the
		// chopper. Movement and shooting stay off until DropOffHero or InstantDropOff enables
		// them.
		if (heroMovement == null)
		{
			heroMovement = playerRoot.GetComponent<PlayerMovement>();
			heroMovement.enabled = false;
		}
		if (heroShooting == null)
		{
			heroShooting = playerRoot.GetComponent<PlayerShooting>();
			heroShooting.enabled = false;
		}		
		if (heroNode == null)
		{
			heroNode = playerRoot.transform;
		}
		if (heroModelNode == null)
		{
			heroModelNode = CachedUniqueTagObjectMap.GetObject("HeroModel").transform;
			heroModelDefaultParent = heroModelNode.parent;
		}
		if (cameraNode == null)
		{
			cameraNode = CachedUniqueTagObjectMap.GetObject("CameraContainer").transform;
		}
		if (cameraParentNode == null)
		{
			cameraParentNode = CachedUniqueTagObjectMap.GetObject("CameraParent").transform;
		}
		if (cameraFollowYNode == null)
		{
			cameraFollowYNode = CachedUniqueTagObjectMap.GetObject("CameraFollowPlayer").GetComponent<FollowXYZ>();
		}
		
		if (uiMenuManager == null)
		{
			// Mission control and both HUD menus are fetched only alongside the manager.
			uiMenuManager = UIMenuManager.GetInstance();
			missionControl = MissionControl.GetInstance();
			hudMenu = uiMenuManager.GetMenu(hudMenuName);
			hudPauseOnlyMenu = uiMenuManager.GetMenu(hudPauseOnlyMenuName);
		}
		
		if (comboCounter == null)
		{
			comboCounter = CachedUniqueTagObjectMap.GetObject("ComboCounter").GetComponent<ComboCounter>();
		}
	}

	public void Start()
	{
		
		// These public statics are rewritten on every Start for other code to read.
		gameMode = GameModeManager.GetGameMode();

		curLevel = levelData.GetCurrentIndex(Application.loadedLevel);
		
		curChapter = levelData.GetChapterIndex(Application.loadedLevel);

		if (onMission)
		{
			AnalyticsGamePhase.SetNewPhaseStatic(AnalyticsGamePhase.GamePhase.On_Mission);
		}
		
		if (runEnabler != null)
		{
			runEnabler.Disable(true);
		}
		
		if (timebombTimerEnabler != null)
		{
			timebombTimerEnabler.Disable(true);
		}
		
		if (skipEnabler != null)
		{
			skipEnabler.Disable(true);
		}
		
		// The Invoke runs after infoMessage is assigned below, so DismissLevelMessage finds it
		// set.
		Invoke("DismissLevelMessage", 0.1f);
		
		infoMessage = InfoMessage.GetInstance();

		LeaderboardManager.GetInstance().RetrieveOnlineScoresForPlayer(Application.loadedLevel, GameModeManager.GetGameMode());

		comboCounter.Reset();
		
		// Restore timescale
		SlowTimeController.GetInstance().ReturnToDefaultTimeScale(0f, true);

		InGameAchievementManager.ResetType(InGameAchievement.CompletionType.LevelCounter);
		InGameAchievementManager.ResetType(InGameAchievement.CompletionType.LevelCollectionUnique);
		ChickenAwards.OnLevelStarted();
		
		if (instantDropOff)
		{
			InstantDropOff();
		}
		else
		{
			missionControl.ShowInfoMessage(Application.loadedLevel);
			
			// The model and camera ride the attach nodes at zero local offset until DropOffHero
			// releases them.
			heroModelNode.parent = heroModelAttachNode;
			heroModelNode.localPosition = Vector3.zero;
			heroModelNode.localRotation = Quaternion.identity;
			
			cameraNode.parent = cameraAttachNode;
			cameraNode.localPosition = Vector3.zero;
			cameraNode.localRotation = Quaternion.identity;
			
			if(onMission)
			{
				uiMenuManager.TransitionToMenu(hudPauseOnlyMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
				
				// A second dismiss clears the mission info message shown just above.
				Invoke("DismissLevelMessage", 0.5f);
			}
		}
	}
	
	private void DisplayStoreNotification()
	{
		StoreNotificationManager.CheckAffordableItems();
	}
	
	private void DismissLevelMessage()
	{
		infoMessage.ForceHideMessage();
	}
	
	private void OnChopperDropOff()
	{
		// Play counts and prompts are handled before the hero is released.
		Recommendation();
		StartCoroutine(DropOffHero());
	}
	
	public static GameModes gameMode;
	public static int curLevel;
	public static int curChapter;
	/// <summary>
	/// Holds the four consumables whose quantities are summed below.
	/// </summary>
	StoreItem[] storeitems = new StoreItem[4];
	public int alluseitems =0;
	
	private void Recommendation()
	{
		GameModes gameMode = GameModeManager.GetGameMode(); //模式 
		int levelIndex = levelData.GetCurrentIndex(Application.loadedLevel);//当前关数 
		int chapterIndex = levelData.GetChapterIndex(Application.loadedLevel);//大关
		int playCount = levelData.GetLevelPlaycount(Application.loadedLevel);//玩了这张地图几次了 
		
		// The count rises on each drop-off, so the first visit stores 1.
		playCount += 1;
		levelData.SetLevelPlayCount(Application.loadedLevel, playCount);//进入关卡后统计这张地图玩的次数 


		// Only non-briefing Story levels get analytics, HUD resets and prompts.
		if(!levelData.GetLevelData(Application.loadedLevel).isBriefing && gameMode == GameModes.Story)
		{
			// Chapter and level digits are joined with no separator: chapter 0, level 12 gives
			// "level1012", while StartLevel gets "Level1-12".
			AnalyticsManager.OnEventSection(string.Empty, "level:" + Application.loadedLevel, "level1" + chapterIndex.ToString() + levelIndex.ToString(), string.Empty);
			Umeng.GA.StartLevel("Level"+(chapterIndex+1).ToString()+"-"+levelIndex.ToString());

			HudHandling.curWeapon = null;//进入任务关后             初始武器愤怒为NULL

			HudHandling hudHandling = null;
			UIMenu hud = UIMenuManager.GetInstance ().GetMenu ("HUD");
			GameObject hudobj = hud.gameObject;
			if (hudobj != null)
				hudHandling = hudobj.GetComponent<HudHandling> ();
			
			GuideFirstController.CoverTimes = 0;
			GetRankfromFW.killnums = 0;

			ScoreTally.minMedals = 3;
			SetMadelsShow.GetInstance().SetMadelsCounts(ScoreTally.minMedals);//每次进入关卡初始化最少三个星 并判断之前是第几个关卡通过 显示多少星
			ScoreTally.isshowscoretally = true;

			//进入关卡后设置当前包显示状态为0（初始状态） 
			DemoScreen.isshowpackge2 = 0;

			alluseitems = 0;
			storeitems[0] = Store.GetStoreItem("air_strike_1");
			storeitems[1] = Store.GetStoreItem("bonus_bullets_1");
			storeitems[2] = Store.GetStoreItem("robo_mayhem_1");
			storeitems[3] = Store.GetStoreItem("hero_time_1");
			for (int i = 0; i < storeitems.Length; i++)
			{
				// Totals the quantities of the four consumables.
				alluseitems += storeitems[i].GetQuantity();
			}

			// The prompt needs fewer than 5 consumables, a level index above 3 other than 9 or 13,
			// and a scene index above 6. It also needs the online parameter package4 to not be
			// "no", and a draw from 0 to 9 that exceeds 4, which passes for 5 of the 10 values.
			// The game is paused before the menu is pushed.
			if (alluseitems < 5 && levelIndex > 3 && Random.Range(0, 10) > 4 && Umeng.Analytics.GetConfigParamForKey("package4") != "no" && levelIndex != 9 && levelIndex != 13 && Application.loadedLevel > 6) //关9 关13不弹
			{
				if (!PauseGameControl.Paused)
				{
					PauseGameControl.PauseStatic();
				}
				UIMenuManager.GetInstance().TransitionToMenu("package4", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
			}
			if (chapterIndex == 0)//沙漠
			{

				// Levels 9 and 13 are exactly those the prompt skips, so a dialog and the prompt
				// never open together.
				switch (levelIndex)
				{
					
					case 9: //沙漠9关内
						hudHandling.ShowDlg(1, 1, chapterIndex, levelIndex, playCount, false);
						
						break;
					case 13:
						hudHandling.ShowDlg(2, 1, chapterIndex, levelIndex, playCount, false);
						
						break;
				}
			}
		}
	}
	
	private IEnumerator DropOffHero()
	{
		// Restores the model and camera to their default parents and blends them to the origin
		// over 0.2 s.
		heroModelNode.parent = heroModelDefaultParent;
		StartCoroutine(BlendPosition.BlendNodeToTargetLocal(heroModelNode, Vector3.zero, Quaternion.identity, 0.2f));
		
		cameraNode.parent = cameraParentNode;
		StartCoroutine(BlendPosition.BlendNodeToTargetLocal(cameraNode, Vector3.zero, Quaternion.identity, 0.2f));

		// Control comes back and the run state starts at once, while the blends are still running.
		heroMovement.enabled = true;
		
		heroShooting.enabled = true;
		
		heroMovement.ChangeState(PlayerMovement.MovementState.Run);
		
		yield return new WaitForSeconds(0.5f);
		
		animation.CrossFade(chopperFlyAwayAnimation.name);
		
		InGameAchievementManager.ReportAchievement("drop_off", 1);
		// The chapter index is passed as the achievement value.
		InGameAchievementManager.ReportAchievement("around_the_world", levelData.GetChapterIndex(Application.loadedLevel));
		InGameAchievementManager.ActivateAchievement("ace");
		
		if(onMission && !levelData.GetLevelData(Application.loadedLevel).isBriefing)
		{
			uiMenuManager.TransitionToMenu(hudMenu, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
		}

		yield return null;
		
		if (skipEnabler != null)
		{
			// Skip is offered only on a briefing level whose next level is already unlocked.
			if(levelData.GetLevelData(Application.loadedLevel).isBriefing && levelData.LevelUnlocked(Application.loadedLevel + 1))
			{
				skipEnabler.Enable();
			}
			else
			{
				skipEnabler.Disable();
			}
		}
		
		// Deactivates the chopper only after the full fly-away clip has played.
		yield return new WaitForSeconds(animation[chopperFlyAwayAnimation.name].length);
		
		gameObject.SetActive(false);
	}
	
	private void InstantDropOff()
	{
		DismissLevelMessage();
		
		// Skips the whole fly-in: stops the chopper clip and hides the chopper right away.
		animation.Stop();
		
		gameObject.SetActive(false);
		
		heroMovement.enabled = true;
		
		heroShooting.enabled = true;
		
		// Respawn messages go to the player in this order, both with false.
		heroNode.gameObject.SendMessage("OnRespawn", false);
		heroNode.gameObject.SendMessage("OnRespawnLate", false);
		
		if(onMission)
		{
			// Briefing levels get the pause-only HUD and all others the full HUD.
			if(levelData.GetLevelData(Application.loadedLevel).isBriefing)
			{
				uiMenuManager.TransitionToMenu(hudPauseOnlyMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
			}
			else
			{
				uiMenuManager.TransitionToMenu(hudMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
			}
		}
		
		if (skipEnabler != null)
		{
			if(levelData.GetLevelData(Application.loadedLevel).isBriefing && levelData.LevelUnlocked(Application.loadedLevel + 1))
			{
				skipEnabler.Enable();
			}
			else
			{
				skipEnabler.Disable();
			}
		}
	}
}
