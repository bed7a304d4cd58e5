/*
 * Drives one chapter's entry in the chapter-select UI. On enable it marks the lock display dirty
 * and at once switches to the level-select menu for chapterIndex; the next Update then shows or
 * hides the lock element from the persisted unlock data. PressedLocked instead stacks the store
 * menu and a locked-message menu and hands the message the ProceedToStore callback. uiMenuManager
 * is fetched lazily by Initialise, which Pressed and PressedLocked call first; ProceedToStore
 * relies on that having already happened.
 */
using UnityEngine;

public class ChapterUnlock : MonoBehaviour
{
	/// <summary>
	/// Deferred refresh flag, set in Awake and OnEnable and consumed by the next Update, so the
	/// lock element is refreshed once per enable.
	/// </summary>
	bool lockedStateDirty = true;
	public int chapterIndex;
	
	PersistantLevelDataManager levelData;
	
	public UIElement lockedUIElement;
	public UIMenu startScreenBackgroundMenu;
	public UIMenu storeMainMenu;
	public UIMenu lockedMessage;
	public UIMenu storeUnlockMenu;
	public UIMenu LevelSelect;
    private LevelSelectButtons levelSelectButtons;

	void Awake()
	{
		levelData = PersistantLevelDataManager.GetInstance();
		
		lockedStateDirty = true;
	}
	
	void Update()
	{
		if (lockedStateDirty)
		{
			lockedStateDirty = false;
			UpdateLockedState();
		}
	}

    private GameObject MainMenu;
    void OnEnable()
	{
        MainMenu = GameObject.Find("MainMenuMap");
        lockedStateDirty = true;
        // Because Pressed runs on every enable, showing this component also moves the UI to this
        // chapter's level select.
        Pressed();
	}
	
	public void UpdateLockedState()
	{
		if (levelData.ChapterUnlocked(chapterIndex))
		{
			if (lockedUIElement != null)
			{
				lockedUIElement.Disable();
			}
		}
		else
		{
			if (lockedUIElement != null)
			{
				lockedUIElement.Enable();
			}
		}
	}
	
	UIMenuManager uiMenuManager;
	
	void Initialise()
	{
		if (uiMenuManager == null)
		{
			uiMenuManager = UIMenuManager.GetInstance();
		}
	}
	
	public void Pressed()
	{
		Initialise();
		UIMenu menu = uiMenuManager.GetMenu(LevelSelect.name);
        uiMenuManager.TransitionToMenu(menu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop);
		
		
		// With DontRequireReceiver, a menu lacking a DisplayLevelsFromChapter handler simply
		// ignores the call instead of logging an error.
		menu.SendMessage("DisplayLevelsFromChapter", chapterIndex, SendMessageOptions.DontRequireReceiver);
	}
	
	public void PressedLocked()
	{
		// Records the chapter in a static field of UIMenuManager before any transition runs.
		UIMenuManager.chapterIndex = chapterIndex;
		
		Initialise();
		
		uiMenuManager.TransitionMenuBackground(startScreenBackgroundMenu.name, 
			UIMenuManager.TransitionType.Back, UIMenuManager.TransitionOptions.TransitionBoth);
		
		// Both menus are pushed; the store menu uses off-only and the locked message on-only
		// transition options.
		uiMenuManager.TransitionToMenu(storeMainMenu, 
			UIMenuManager.TransitionType.ForwardAlternative, 
			UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOffOnly);
		
		uiMenuManager.TransitionToMenu(lockedMessage, 
			UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, 
			UIMenuManager.TransitionOptions.TransitionOnOnly);
		
		// The callback is set on the menu the manager returns by name, not directly on the
		// lockedMessage field.
		UIMenu lockedMenu = uiMenuManager.GetMenu(lockedMessage.name);
		
		if (lockedMenu != null)
		{
			MessageCallback messageCallback = lockedMenu.GetComponent<MessageCallback>();
			if (messageCallback != null)
			{
				messageCallback.SetCallback(ProceedToStore);
			}
		}
	}
	
	public void ProceedToStore()
	{
		UIMenu menu = uiMenuManager.GetMenu(storeUnlockMenu.name);
		if (menu != null)
		{
			StoreMenu store = menu.GetComponent<StoreMenu>();
			if (store != null)
			{
				
			}
		}
	}
}
