/*
 * Binds a fixed set of scene level buttons to the levels of the current chapter. On first enable,
 * Initialise wires each button's LevelLauncher to the shared menus. DisplayLevelsFromChapter then
 * assigns level indices to the buttons in order, marks their locked state for recalculation and
 * shows the medals saved in PlayerPrefs. The level-data loaded event reruns the display for the
 * current chapter. Each enable also schedules changepackge5, which may push the menu named
 * package5.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectButtons : MonoBehaviour
{
	public Transform levelButtonParent;
	
	public UIDragScroll scroller;
	
	public GameObject LevelButtonPrefab;
	
	public Vector3 startPosition;
	
	public bool startActive;
	
	public Vector3 levelButtonSpacing = new Vector3(0f, -5f, 0f);
	
	public string buttonPositionNodeName = "Position";
	
	public string buttonTextNodeName = "LevelButtonText";
	
	public string buttonUIElementNodeName = "LevelButton";
	
	public float colliderBaseWidth = 10.0f;
	
	public float colliderSizePerCharacter = 3.5f;
	
	private int currentChapter;
	
	public UIMenu startScreenBackgroundMenu;
	
	public UIMenu storeMainMenu;
	
	public UIMenu lockedMessage;
	
	public UIMenu storeUnlockMenu;
	
	/// <summary>
	/// Filled in GOlevelButtons order; button i shows the chapter's i-th level.
	/// </summary>
	private List<GameObject> levelButtons = new List<GameObject>(60);
	
	private PersistantLevelDataManager levelData;
	public GameObject[] GOlevelButtons;
	private bool initialised;
	
	private void Awake()
	{
		// Subscribed in Awake rather than OnEnable, so data loads are handled even while the
		// object is disabled. The handler is removed only in OnDestroy.
		PersistantLevelDataManager.onLevelDataLoaded += OnLevelDataLoaded;
	}
	
	private void OnEnable()
	{
		Initialise();
		
		OnLevelDataLoaded();
	
		// Invoke finds the method by name, so renaming changepackge5 breaks this call.
		Invoke("changepackge5", 0.2f);
	}
	public void changepackge5()
	{		
		// All conditions must hold: the flag is clear, a draw from Range(0,10) is above 5 (4 of
		// the 10 values 0–9 pass), package5time is unset, the stored isFirstInGame count is above
		// 5, and the config value for package5 is not "no".
		if(DemoScreen.isshowpackge5==0&&UnityEngine.Random.Range(0,10)>5
			&&PlayerPrefs.GetInt("package5time",0)==0
			&&PlayerPrefs.GetInt("isFirstInGame",0)>5&&Umeng.Analytics.GetConfigParamForKey("package5")!="no")
         {
			UIMenuManager.GetInstance().TransitionToMenu("package5",UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
			DemoScreen.isshowpackge5=1;
		}
		DemoScreen.isshowpackge5=0;
		// Each call increments and saves the counter that the check above reads.
		DemoScreen.isFirstInGame++;
		PlayerPrefs.SetInt("isFirstInGame",DemoScreen.isFirstInGame);
	}
	
	
	private void OnDestroy()
	{
		PersistantLevelDataManager.onLevelDataLoaded -= OnLevelDataLoaded;
	}

	private void Initialise()
	{
		if (initialised)
		{
			return;
		}
		
		initialised = true;
		
		levelData = PersistantLevelDataManager.GetInstance();
		
		GenerateLevelButtons();
	}

	private void GenerateLevelButtons()
	{	
		int numButtons = levelData.chapterLevelCount;
		Vector3 position = startPosition;
		
		for (int i = 0; i < GOlevelButtons.Length; ++i)
		{
			GenerateLevelButton(i, position);
		}
	}
	
	public void GenerateLevelButton(int index, Vector3 position)
	{
		GameObject levelButton = GOlevelButtons[index];
		LevelLauncher levelLauncher = levelButton.GetComponent<LevelLauncher>();
		levelLauncher.startScreenBackgroundMenu = startScreenBackgroundMenu;
		levelLauncher.lockedMessage = lockedMessage;
		levelLauncher.storeMainMenu = storeMainMenu;
		levelLauncher.storeUnlockMenu = storeUnlockMenu;

		levelButtons.Add(levelButton);
	}
	
	public void OnLevelDataLoaded()
	{
		Initialise();
		DisplayLevelsFromChapter(currentChapter);
	}

	public void DisplayLevelsFromChapter(int chapterIndex)
	{	
		Initialise();
		
		if (levelData == null)
		{
			return;
		}
		
		currentChapter = chapterIndex;
		
		int[] levelIndecies = levelData.GetChapterLevelIndices(chapterIndex);
		
		// Stops at whichever runs out first. Buttons beyond the chapter's level count keep
		// whatever they showed before.
		for (int i = 0; (i < levelIndecies.Length) && (i < levelButtons.Count); ++i)
		{
			DisplayLevelOnButton(levelButtons[i], levelIndecies[i]);
		}
	}
	
	private void DisplayLevelOnButton(GameObject levelButton, int levelIndex)
	{
		string levelName = levelData.GetFullLevelName(levelIndex);
		
		LevelLauncher launcher = levelButton.GetComponent<LevelLauncher>();
		launcher.levelIndex = levelIndex;
		// Flags the launcher to recompute its locked state for the newly assigned level.
		launcher.LockedStateDirty = true;
		
		int maxVisibleMedalCount = levelData.GetMaxLevelMedalCount(levelIndex, GameModeManager.GetGameMode());
		
		// The saved medal count for the level, or 0 if none was stored. Any medal selects
		// showGetLevel, and none selects shownoGetLevel.
		int medalCount = PlayerPrefs.GetInt("Level" + levelIndex.ToString() + "Medals", 0);
		MedalDisplay medalDisplay = levelButton.GetComponent<MedalDisplay>();
		medalDisplay.SetMaxVisibleMedals(maxVisibleMedalCount);
		medalDisplay.DisplayMedals(medalCount, 0f);
        if(medalCount>0)
		{
			medalDisplay.showGetLevel();
		}
		else
		{
			medalDisplay.shownoGetLevel();
		}
	}
}
