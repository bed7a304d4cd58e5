using UnityEngine;
public class ChopperReached : MonoBehaviour
{
    public string cameraAttachNodeName = "CameraAttachNode";     //The node the camera is attached to when the level is finished
	public string heroModelAttachNodeName = "HeroAttatchPoint";	//The node the hero model is attached to
	public float blendToAttachPointTime = 0.2f;	 /*Time used to blend the hero and the camera to their attach points*/ 
	public bool showTallyScreen = true;     //Whether the tally screen is shown at the end of the level
    public int[] CurrentChapterNeedMedal = new int[16];
    Transform heroAttachNode;	//Node the hero model is attached to
	Transform heroNode;
	PlayerAnimation heroAnimation;
	PlayerShooting heroShooting;
	PlayerMovement playerMovement;
	PlayerArmourController playerArmourController;
	public AnimationClip chopperTakeOffAnimation;
	Transform cameraAttachNode;
	Transform cameraNode;
	Timer levelTimer;
	ComboCounter comboCounter;	  //Used to finish the running combo
	UIMenuManager menuManager;
	MusicController musicController;
	public static bool levelEnded = false;      //Whether the level is over
	public AudioClip endLevelTune;
	public AudioClip endChapterMusic;
	PersistantLevelDataManager levelData;
	PersistantDataSingleton persistantData;
	EndScreenSceneTransition sceneTransition;
	ScoreCounter scoreCounter;
	SlowTimeController slowTimeController;
	int missionStartScore;
	void Awake(){
		cameraAttachNode = transform.FindChildRecursive(cameraAttachNodeName);
		heroAttachNode = transform.FindChildRecursive(heroModelAttachNodeName);
		slowTimeController = SlowTimeController.GetInstance();
		//Set the heroAnimation when it is null
		if(heroAnimation==null){
			GameObject player = CachedUniqueTagObjectMap.GetObject("Player"); 
			heroAnimation = player.GetComponent<PlayerAnimation>();
			heroShooting = player.GetComponent<PlayerShooting>();
			playerMovement = player.GetComponent<PlayerMovement>();//Used to check whether the player jumped
			//Used to check how much damage has been taken
			playerArmourController =  player.GetComponent<PlayerArmourController>();
		}
		//Set the heroNode when it is null,the type is Transform
		if(heroNode==null){heroNode = (CachedUniqueTagObjectMap.GetObject("HeroModel")).transform;}
		//Set the cameraNode when it is null,the type is Transform
		if(cameraNode==null){cameraNode = Camera.main.transform.parent;}
		menuManager = UIMenuManager.GetInstance();
		sceneTransition = menuManager.GetComponent<EndScreenSceneTransition>();
		if(levelTimer==null){levelTimer = (CachedUniqueTagObjectMap.GetObject("Timer")).GetComponent<Timer>();}
		if(comboCounter==null){comboCounter = (CachedUniqueTagObjectMap.GetObject("ComboCounter")).GetComponent<ComboCounter>();}
		if(scoreCounter==null){scoreCounter = (CachedUniqueTagObjectMap.GetObject("ScoreCounter")).GetComponent<ScoreCounter>();}
		if(levelData==null){levelData = PersistantLevelDataManager.GetInstance();}
		if(persistantData==null){persistantData = PersistantDataSingleton.GetInstance();}
		if(musicController==null){musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MusicController>();}
        if (levelData.GetChapterIndex(Application.loadedLevel) == 0)
            CurrentChapterNeedMedal = NewDate.Chapter1NeedMedal;
        else if (levelData.GetChapterIndex(Application.loadedLevel) == 1)
            CurrentChapterNeedMedal = NewDate.Chapter2NeedMedal;
        else if (levelData.GetChapterIndex(Application.loadedLevel) == 2)
            CurrentChapterNeedMedal = NewDate.Chapter3NeedMedal;
	}
	void Start(){
		if(scoreCounter != null && scoreCounter.scoreCounter != null){missionStartScore = scoreCounter.GetTotalScore();}
		levelEnded = false; //Set to true by OnChopperTriggerEnter
	}
	//Called through SendMessageUpwards when the helicopter is reached
	void OnChopperTriggerEnter(){
		levelEnded = true;		//The destination is reached, the level is over
		heroNode.parent = heroAttachNode;	//Attach the player model
		cameraNode.parent = cameraAttachNode;			//Attach the camera
		heroAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Special,false);//Play the special animation
		StartCoroutine( BlendPosition.BlendNodeToTargetLocal(heroNode,Vector3.zero,Quaternion.identity,blendToAttachPointTime) );//Blend the player to the attach point
		StartCoroutine( BlendPosition.BlendNodeToTargetLocal(cameraNode,Vector3.zero,Quaternion.identity,blendToAttachPointTime) );
		//Play the take off animation of the helicopter
		if(chopperTakeOffAnimation!=null){
			animation.CrossFade(chopperTakeOffAnimation.name);
		}
		if(playerMovement!=null && playerMovement.Jumped){//Check if the player used the jump to reach the helicopter
			InGameAchievementManager.ReportAchievement("chopper_jump",1);	
		}
		levelTimer.StopTimer();	//Stop the level timer
		comboCounter.FinishCombo();	//Tally the running combo
		
		//Report the score earned in this mission
		if(scoreCounter != null && scoreCounter.scoreCounter != null){
			int missionFinalScore = scoreCounter.GetTotalScore();//Calculate the total score
			int missionScore = missionFinalScore - missionStartScore;//Subtract the score the mission started with
			InGameAchievementManager.ReportAchievement("mayhem_1",missionScore);
		}
		if(endLevelTune!=null){
			musicController.StopAndPlayOneShot(endLevelTune,2);
		}
		if(endChapterMusic!=null && levelData.IsLastLevelOfChapter(Application.loadedLevel)){
			musicController.CutToNewTrackEndOfLoop(endChapterMusic, true);
			musicController.AutoStartDefaultTrack(false);
		}
		if (Contents.content == Content.Lite && levelData.IsLastLevelOfChapter(Application.loadedLevel))
		{
			InGameAchievementManager.ReportAchievement("perfect", 1);
		}
		if(levelData.GetLevelData(Application.loadedLevel).isBriefing == false){
			InGameAchievementManager.ReportAchievement("ace",1);	
		}
		heroShooting.enabled=false; //End the player shooting ability
		heroShooting.CancelInvoke();
		InfoMessage.GetInstance().ForceHideMessage();
		//Report if the player was not hurt in this level
		if(playerArmourController!=null && playerArmourController.LevelHurtCount==0.0f){
			InGameAchievementManager.ReportAchievement("unhurt",1);
		}
        ChickenAwards.OnLevelFinished();
        InGameAchievementManager.ReportAchievement("get_to_the_chopper", 1);
		
		GameModes mode = GameModeManager.GetGameMode();
		if(mode == GameModes.Story || mode == GameModes.Survival)
		{
			if(levelData.IsLastLevelOfGame(Application.loadedLevel))
			{
				InGameAchievementManager.ReportAchievement("bed_time", 1);
			}
		}
		if(mode == GameModes.Story)
		{
			int medals = levelData.GetModeMedalEarnedCount(mode);
			if(medals >= 25 && !levelData.ChapterUnlocked(1))
			{
				levelData.UnlockChapter(1);
			}
			if(medals >= 60 && !levelData.ChapterUnlocked(2))
			{
				levelData.UnlockChapter(2);
			}
		}
		if(levelData.IsLastLevelOfChapter(Application.loadedLevel))
		{
			string survivalID = string.Empty;
			int chapter = levelData.GetChapterIndex(Application.loadedLevel);
			switch(chapter)
			{
				case 0:
					survivalID = "survive_tropics";
					break;
				case 1:
					survivalID = "survive_metropolis";
					break;
				case 2:
					survivalID = "survive_desert";
					break;
			}
			InGameAchievementManager.ReportAchievement(survivalID, 1);
		}
        slowTimeController.ReturnToDefaultTimeScale(0.2f,true);
		Invoke("EndLevel",chopperTakeOffAnimation!=null ? animation[chopperTakeOffAnimation.name].length : 0f);//End the level when the take off animation is over
		DisplayStoreNotification();
	}
	void DisplayStoreNotification()
	{
		StoreNotificationManager.CheckAffordableItems();
	}
	//Show the tally screen or go on to the next level
	void EndLevel(){
		GameModeManager.LevelAccomplished();
		bool endOnTally = showTallyScreen && GameModeManager.GetTallyScreenEvent() == GameModeSettings.TallyScreenEvent.LevelEnd;
		if (GameModeManager.GetGameMode() == GameModes.Survival && levelData.IsLastLevelOfChapter(Application.loadedLevel)) {
			endOnTally = true;
		}
		if (endOnTally) {
			AnalyticsGamePhase.SetNewPhaseStatic(AnalyticsGamePhase.GamePhase.End_Mission_Screens);
			if (GameModeManager.GetTallyScreenType() == GameModeSettings.TallyScreenType.Medal) {
                if (HudHandling.bIsTrying && HudHandling.iDemo > 0)
                {
                    Debug.LogError("DemoScreen");
                    menuManager.TransitionToMenu("DemoScreen",
                       UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
                }
                else
                {
                    Umeng.GA.FinishLevel("Level" + (ChopperDropOff.curChapter + 1).ToString() + "-" + ChopperDropOff.curLevel.ToString());
                    menuManager.TransitionToMenu("ScoreTally",
                       UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
                }
			} else {
				menuManager.TransitionToMenu("TimebombTally",
					UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
			}
		} else {
			AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Accomplished);
			persistantData.RetainData();
			if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard) {
				int chapter = levelData.GetChapterIndex(Application.loadedLevel);
				levelData.UnlockLevel(Application.loadedLevel);
			}
			SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, false);
			if(levelData.GetLevelData(Application.loadedLevel).isBriefing)	//A briefing is not a real mission, so the mini goals are skipped
			{
				sceneTransition.StartTransitionToNextLevel();
			}
			else{//A real mission shows the mini goals before the next level
				sceneTransition.StartTransitionToNextLevelWithMiniGoals();
			}
		}
	}
}
