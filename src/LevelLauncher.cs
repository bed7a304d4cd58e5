/*
 * Drives a level-select button: it shows the unlocked or locked UI element for levelIndex and
 * starts scene transitions when pressed. A dirty flag, set on Awake, on OnEnable or through
 * LockedStateDirty, makes Update refresh the lock visuals once per change. The launch methods
 * clear the menu stack and hand a scene index to the EndScreenSceneTransition on the
 * MissionControl instance. A locked press shows a message whose callback leads to the store.
 */
using UnityEngine;

public class LevelLauncher : MonoBehaviour {
	
	public int levelIndex;
	public UIElement uiElement;
	public UIElement lockedUIElement;

	public UIMenu startScreenBackgroundMenu;
	public UIMenu storeMainMenu;
	public UIMenu lockedMessage;
	public UIMenu storeUnlockMenu;
	public bool updateLockedState = true;

	private PersistantLevelDataManager levelData;
	private UIMenuManager uiMenuManager;
	private StoreItem storeItem;
	/// <summary>
	/// Starts true so the first Update after creation refreshes the lock visuals.
	/// </summary>
	private bool lockedStateDirty = true;

	public bool LockedStateDirty
	{
		set { lockedStateDirty = value; }
	}

	/// <summary>
	/// Launches the first level listed for the chapter; an index above Application.levelCount falls
	/// back to scene 0 before it is recorded as the initial level.
	/// </summary>
	public void LaunchLevelByChapter(int chapter)
	{
		uiMenuManager.ClearMenuStack(true);
		EndScreenSceneTransition endScreenSceneTransition = MissionControl.GetInstance().GetComponent<EndScreenSceneTransition>();
		int levelIndex = levelData.GetChapterLevelIndices(chapter)[0];

		if (levelIndex > Application.levelCount)
		{
			levelIndex = 0;
		}
		GameModeManager.SetInitialLevel(levelIndex);
		endScreenSceneTransition.StartTransitionToScene(levelIndex);
	}

	private Transform Traversal(Transform tr, string name)
	{
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform child = tr.GetChild(i);
			Debug.Log("trName: " + child.name);
			if (child.name == name)
				return child;
			Transform found = Traversal(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
	
	//活动内转到关卡按钮function
	public void LaunchLevelActivity()
	{
		// Marks the Wednesday activity as finished when that activity is the active one.
		if(ActivityManager.GetActivityType()==ActivityType.Wensday)
			ActivityManager.WensdayOver=true;
		uiMenuManager.ClearMenuStack(true);
		EndScreenSceneTransition endScreenSceneTransition = MissionControl.GetInstance().GetComponent<EndScreenSceneTransition>();
		// Random.Range's int upper bound is exclusive, so this picks a scene from 20 to 50, and
		// the loop rerolls while the result is 35.
		int levelIndex=Random.Range(20,15+36);

		while(levelIndex==(7*5))
			levelIndex=Random.Range(20,15+36);
		endScreenSceneTransition.StartTransitionToScene(levelIndex);
	}

	public void LaunchLevel()
	{
		// Recorded before the index is adjusted, so SelectedLevel keeps the configured value.
		LevelLock.SelectedLevel = levelIndex;
		uiMenuManager.ClearMenuStack(true);
		EndScreenSceneTransition endScreenSceneTransition = MissionControl.GetInstance().GetComponent<EndScreenSceneTransition>();
		if (levelIndex > Application.levelCount)
		{
			levelIndex = 0;
		}
		// Index 4 is sent to scene 3; every other index loads its own scene.
		if (levelIndex == 4)
		{
			endScreenSceneTransition.StartTransitionToScene(3);
		}
		else
		{
			endScreenSceneTransition.StartTransitionToScene(levelIndex);
		}
	}
	
	void Awake()
	{
		levelData = PersistantLevelDataManager.GetInstance();
		lockedStateDirty = true;
		uiMenuManager = UIMenuManager.GetInstance();
	}

	void Update()
	{
		if (lockedStateDirty)
		{
			// Cleared before UpdateLockedState runs, so a setter call during the refresh schedules
			// another one.
			lockedStateDirty = false;
			UpdateLockedState();
		}
	}

	void OnEnable()
	{
		lockedStateDirty = true;
	}
	
	public void UpdateLockedState()
	{
		// With updateLockedState off, both elements keep whatever state they already have.
		if (!updateLockedState)
			return;

		if (levelData.LevelUnlocked(levelIndex))
		{
			uiElement.Enable();
			lockedUIElement.Disable();
		}
		else
		{
			uiElement.Disable();
			lockedUIElement.Enable();
		}
	}

	/// <summary>
	/// Fetches the menu manager when PressedLocked runs before Awake has cached it.
	/// </summary>
	private void InitialiseLocked()
	{
		if (uiMenuManager == null)
		{
			uiMenuManager = UIMenuManager.GetInstance();
		}
	}

	public void PressedLocked()
	{
		InitialiseLocked();

		LevelLock.SelectedLevel = levelIndex;
		uiMenuManager.TransitionMenuBackground(startScreenBackgroundMenu.name, UIMenuManager.TransitionType.Back, UIMenuManager.TransitionOptions.TransitionBoth);
		uiMenuManager.TransitionToMenu(lockedMessage, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOnOnly);
		
		// Looks up the menu by name after the transition and, when it carries a MessageCallback,
		// points its callback at ProceedToStore.
		UIMenu message = uiMenuManager.GetMenu(lockedMessage.name);
		if (message != null)
		{
			MessageCallback messageCallback = message.GetComponent<MessageCallback>();
			if (messageCallback != null)
			{
				messageCallback.SetCallback(ProceedToStore);
			}
		}
	}

	public void ProceedToStore()
	{
		// Opens the store menu asynchronously, popping the locked message off the stack and
		// passing storeItem; nothing happens when the menu or its StoreMenu component is missing.
		UIMenu storeMenu = uiMenuManager.GetMenu(storeUnlockMenu.name);
		if (storeMenu != null)
		{
			StoreMenu storeMenuClass = storeMenu.GetComponent<StoreMenu>();
			if (storeMenuClass != null)
			{
				storeMenuClass.LoadMenuAsync(UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth, storeItem);
			}
		}
	}
}
