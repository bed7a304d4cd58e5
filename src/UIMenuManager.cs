using UnityEngine;
using System.Collections.Generic;
using System;

public class UIMenuManager : MonoBehaviour
{


	public enum TransitionType { Forward, Back, ForwardAlternative, None}

	public enum StackOptions { Push, Pop, Clear }

	public enum TransitionOptions { TransitionBoth, TransitionOnOnly, TransitionOffOnly, BothInstant }



	// React to menu transition events
	// Useful for discovering what menu the game is currently looking at

	// 2: the "to" menu
	// 1: the "from" menu
	// if the menu is being shown for the first time, "to" menu will still be there, but the "from" menu will be null
	public static event Action<UIMenu, UIMenu> onUIMenuChanged;


	// If player fail to meet some task , the reason tips will gint the player
	public static FailReasons failedReason;

	// level fail
	public static bool missionFailed = false;

	// record the chapter index the player select
    public static int chapterIndex;
	
	public bool Transitioning
	{
		get
		{
			return transitioning > 0;
		}
	}

    public bool DontDetectInputBecauseOfTransition
    {
        get
        {
            return (GetCurrentMenu() == null || !GetCurrentMenu().DetectInputOnTransition) && Transitioning;
        }
    }



	// current transitioning delay
	private float transitioning = 0f;


	public UIMenu defaultMenu;
	public bool hideAllOnStart;
	public GameObject[] menusPrefabs;
	public UIMenu[] menus;
    public Transform menuTransform;
	public TransitionType defaultTransitionType;
    

	// current background menu
	private UIMenu menuBackground;

	// stack of menus that represent the current menu, it's previous menu, the previous' previous menu, etc
	// this allows for a PopMenu to open the previous menu
	List<UIMenu> menuStack = new List<UIMenu>(10);

	// directory of menus to easily access them instead of repeatedly iterating through the array
	Dictionary<string, object> menusDirectory = new Dictionary<string, object>();

	// setting the active menu once initialisation is finished
    bool postLoadMenuSet = false;
	UIMenu postLoadMenu = null;

	// if a menu manager is initialised from another script, then starting the menu manager component 
	// will cause it to not initialise again
	bool initialised = false;


	static UIMenuManager uiMenuManagerInstance = null;
	public static UIMenuManager GetInstance()
	{
		return uiMenuManagerInstance;
	}

    /// <summary>
    /// Set Default Menu to the Main Menu
    /// </summary>
    public void SetDefaultMenu(string defaultMenuName)
    {
        if (menusDirectory.ContainsKey(defaultMenuName))
        {
            defaultMenu = menusDirectory[defaultMenuName] as UIMenu;
        }
    }

	void Awake ()
	{
		uiMenuManagerInstance = this;
		
		failedReason = FailReasons.Normal;

		for (int i = 0; i < menus.Length; i++) 
		{
			UIMenu menu = menus[i];
			if (menu==null)
			{
				continue;
			}
			
			if(!menusDirectory.ContainsKey(menu.name))
			{
				menu.currentMenuManager = this;                    
                menusDirectory.Add(menu.name, menu);
			}
			else
			{
				Debug.LogError(GetType().Name + ".Start() Two menus are called " + menu.name + ". This menu will be skipped.");
			}
		}
		for (int j = 0; j < menusPrefabs.Length; j++)
		{
			if (menusPrefabs[j] != null)
			{
				GameObject instance = Instantiate(menusPrefabs[j], menuTransform.position, menuTransform.rotation) as GameObject;
				instance.transform.parent = menuTransform;
				instance.name = menusPrefabs[j].name;
				
				UIMenu menu = instance.GetComponent<UIMenu>();
				
				if (menu==null)
				{
					continue;
				}
				menu.currentMenuManager = this;
				
				if(!menusDirectory.ContainsKey(menu.name))
				{
					menusDirectory.Add(menu.name, menu);
				}
				else
				{
					Debug.LogError(GetType().Name + ".Start() Two menus are called " + menu.name + ". This menu will be skipped.");
				}
			}
		}

		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}

	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}

	public void OnPostLoad()
	{
        if (postLoadMenuSet)
        {
            TransitionToMenu(postLoadMenu, defaultTransitionType, StackOptions.Clear, TransitionOptions.TransitionBoth);
        }

        // Destroy content of postLoadMenu on end loading scene !
        postLoadMenu = null;
		postLoadMenuSet = false;
	}

	public void SetPostLoadMenu(UIMenu newPostLoadMenu)
	{
		postLoadMenuSet = true;
		postLoadMenu = newPostLoadMenu;
	}

	void Start()
	{

		Initialise();
	}

    void OnEnable()
    {

    }
	// initialises the menu manager
	// this can be called via scripts, and the Start() function will not do anything after that
	public void Initialise()
	{
		if (initialised)
		{
			return;
		}
		initialised = true;
		
        foreach(object o in menusDirectory.Values)
        {
			UIMenu menu = o as UIMenu;
            if (hideAllOnStart && menu != null)
            {
                menu.gameObject.SetActive(false);
            }
        }


		if (defaultMenu != null)
		{  
			if (!menusDirectory.ContainsKey(defaultMenu.name))
			{
				Debug.LogWarning(GetType().Name + " " + name + " default menu " + defaultMenu.GetType().Name + " " + defaultMenu.name + " is not contained in the menus list. Adding default menu to menus.");
				menusDirectory.Add(defaultMenu.name, defaultMenu);
			}
			TransitionToMenu(defaultMenu.name, TransitionType.Forward, StackOptions.Pop, TransitionOptions.TransitionBoth);
		}
		else
		{
            ShowMenu(string.Empty, StackOptions.Pop);
		}
	}

	public void ShowMenu(UIMenu menu, StackOptions stackOption)
	{
        this.ShowMenu(menu.name, stackOption);
    }


	
	public void ShowMenu(string menuName, StackOptions stackOption)
	{
		TransitionToMenu(menuName, defaultTransitionType, stackOption, TransitionOptions.BothInstant);
    }
    
	public float TransitionToMenu(TransitionToMenuParameters parameters)
	{
		return TransitionToMenu(parameters.menuName, parameters.transitionType, parameters.stackOption, parameters.transitionOption);
	}

    public float TransitionToMenu(UIMenu menu, TransitionType transitionType, StackOptions stackOption, TransitionOptions transitionOption)
    {
		return TransitionToMenu(menu != null 
		    ? menu.name 
		    : string.Empty, transitionType, stackOption, transitionOption);
    }

    public float TransitionToMenu(UIMenu menu, TransitionType transitionType, StackOptions stackOption)
	{
        return TransitionToMenu(menu.name, transitionType, stackOption, TransitionOptions.TransitionBoth);
	}
	
	public float TransitionToMenu(string menuName, TransitionType transitionType, StackOptions stackOption)
	{
		int id = nativeJNI.GetInstance ().getPlatform ();
		if(id==2 || id==3) 
		{
			if(menuName=="QuitMessage") 
			{
				Debug.Log ("UnityQuitStart");
				nativeJNI.GetInstance().QuitGame();
				return 0;
			}
		}
		
        return TransitionToMenu(menuName, transitionType, stackOption, TransitionOptions.TransitionBoth);
	}


	private bool AreUIMenusTheSame(UIMenu one, UIMenu two)
	{
		if (one == null && two == null)
		{
			return true;
		}
		if (one == null || two == null)
		{
			return false;
		}
		return one.name == two.name;
	}

	public UIMenu GetUIMenuInstance(UIMenu menuOrPrefab)
	{
		if (menuOrPrefab == null)
		{
			return null;
		}
		if (menusDirectory.ContainsKey(menuOrPrefab.name))
		{
			return menusDirectory[menuOrPrefab.name] as UIMenu;
		}
		return null;
	}
    
    // Transition to menu by menu name (preferred for external communication)
    // use a TransitionType to specify what type of animation should the menu use
    // use StackOption to get a menu to replace the current menu, push/add the to the menu stack, or rest the stack
    public float TransitionToMenu(string menuName, TransitionType transitionType, StackOptions stackOption, TransitionOptions transitionOption)
    {
		bool turnOffCurrent = transitionOption == TransitionOptions.TransitionOffOnly || transitionOption == TransitionOptions.TransitionBoth;
		bool turnOnNew = transitionOption == TransitionOptions.TransitionOnOnly || transitionOption == TransitionOptions.TransitionBoth;

		// target menu
		UIMenu targetMenu = null;

		// diff background?
		bool isDiffBackgroundMenu = true;
		
		if (menusDirectory.ContainsKey(menuName))
		{
			targetMenu = menusDirectory[menuName] as UIMenu;
			if (targetMenu.keepCurrentBackground || AreUIMenusTheSame(targetMenu.menuBackground, menuBackground))
			{
				isDiffBackgroundMenu = false;
			}
		}



		
		UIMenu previousMenu = null;

		// duration of transition
		float duration = 0f;

        // transition out the menus
		if (menuStack.Count > 0)
		{
			UIMenu currentMenu = menuStack[menuStack.Count - 1] as UIMenu;
			previousMenu = currentMenu;

			if (currentMenu != null)
			{
				if(turnOffCurrent) duration = currentMenu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off);
				else currentMenu.Deactivate();

				// transition out the background
				if (isDiffBackgroundMenu)
				{
                    if (menuBackground != null)
                    {
						if (turnOffCurrent) duration = Mathf.Max(duration, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
						else menuBackground.Deactivate();
						
						menuBackground = null;
                    }
				}	
			}
				
			switch (stackOption)
			{
				case StackOptions.Pop:
					menuStack.RemoveAt(menuStack.Count - 1);
					break;
				
				case StackOptions.Clear:
					menuStack.Clear();
					break;

			}
        }
		if (onUIMenuChanged != null)
		{
			onUIMenuChanged(targetMenu, previousMenu); //(new menu, previous menu)
		}

		// transition in the new menu
		if (targetMenu != null)
		{ 
            menuStack.Add(targetMenu);
			targetMenu.Activate(this);
			
			if(turnOnNew) duration = Mathf.Max(duration, targetMenu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
			
			if (isDiffBackgroundMenu)
			{
				if (targetMenu.menuBackground != null
                    && menusDirectory.ContainsKey(targetMenu.menuBackground.name))
				{
					menuBackground = menusDirectory[targetMenu.menuBackground.name] as UIMenu;
					menuBackground.Activate(this);
					
					if(turnOnNew) duration = Mathf.Max(duration, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
				}
			}
		}
		else if (menuName == string.Empty)
		{
            menuStack.Add(null);
		}
		else
		{
			Debug.LogWarning(GetType().Name + ".TransitionToMenu(): " + typeof(UIMenu).Name + " " + menuName + " is not contained in " + GetType().Name + " " + gameObject.name + ".");
		}
	

		transitioning = duration;
		return duration;
	}

    public float TransitionMenuBackground(string backgroundName, TransitionType transitionType, TransitionOptions transitionOption)
    {
        float duration = 0f;

        bool turnOffCurrent = transitionOption == TransitionOptions.TransitionOffOnly || transitionOption == TransitionOptions.TransitionBoth;
		bool turnOnNew = transitionOption == TransitionOptions.TransitionOnOnly || transitionOption == TransitionOptions.TransitionBoth;

		// target menu
		UIMenu targetMenuBackground = null;
		
		// diff background?
		bool isDiffBackgroundMenu = true;
		
		if (menusDirectory.ContainsKey(backgroundName))
		{
			targetMenuBackground = menusDirectory[backgroundName] as UIMenu;
			if (targetMenuBackground == menuBackground)
			{
				isDiffBackgroundMenu = false;
			}
        }

        // transition out the background
        if (isDiffBackgroundMenu && menuBackground != null)
        {
			if(turnOffCurrent) duration = Mathf.Max(duration, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
			else menuBackground.Deactivate();

            menuBackground = null;
        }


        // transition in the new background
        if (isDiffBackgroundMenu && targetMenuBackground != null)
        {
            menuBackground = targetMenuBackground;
            menuBackground.Activate(this);

			if(turnOnNew) duration = Mathf.Max(duration, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
        }
		return duration;
    }

	public void PopMenu()
	{
        if (menuStack.Count <= 0)
        {
            Debug.LogWarning(GetType().Name + ".PopMenu(): Trying to Pop to a menu when the menu stack is empty.");
            return;
        }
		// transition out the menus
		UIMenu previousMenu = null;
		UIMenu currentMenu = previousMenu = menuStack[menuStack.Count - 1] as UIMenu;
		
		if (currentMenu != null)
		{
			currentMenu.Deactivate();
		}

		menuStack.RemoveAt(menuStack.Count - 1);
		UIMenu targetMenu = null;
        currentMenu = targetMenu = menuStack.Count > 0 ? menuStack[menuStack.Count - 1] as UIMenu : null;


		if (onUIMenuChanged != null)
		{
			onUIMenuChanged(targetMenu, previousMenu); //(new menu, previous menu)
		}

		// transition in the menu being popped back to
		if (menuStack.Count > 0 && currentMenu != null)
		{
			currentMenu.Activate(this);

			// get current menu background
			UIMenu newBackground = GetUIMenuInstance(currentMenu.menuBackground);

			if (!AreUIMenusTheSame(menuBackground, newBackground)
			    && !currentMenu.keepCurrentBackground)
			{
				// transition out current background
				if (menuBackground != null)
				{
					menuBackground.Deactivate();
					menuBackground = null;
				}
				
				// set current background
				if (newBackground != null)
				{
					menuBackground = newBackground;
					menuBackground.Activate(this);
				}
			}
		}
		else //transition out the background
		{
			if (menuBackground != null)
			{
				menuBackground.Deactivate();
				menuBackground = null;
			}
		}

		transitioning = 0f;
	}
    
	public float PopTransitionMenu()
	{
		return PopTransitionMenu(defaultTransitionType, 1);
	}
	
	public float PopTransitionMenu(TransitionType transitionType)
	{
		return PopTransitionMenu(transitionType, 1);
	}


    public float TransitionToBottomMenu(TransitionType transitionType)
    {
        if (menuStack.Count <= 1)
        {
            return 0f;
        }

        UIMenu topMenu = menuStack[menuStack.Count - 1];
        UIMenu bottomMenu = menuStack[0];

        menuStack.Clear();

        menuStack.Add(bottomMenu);
        menuStack.Add(topMenu);

        return PopTransitionMenu(transitionType, 1);
	}

	public float PopTransitionMenu(TransitionType transitionType, int popCount)
	{
        if (menuStack.Count <= 0)
        {
            Debug.LogWarning(GetType().Name + ".PopMenu(): Trying to Pop to a menu when the menu stack is empty.");
            return 0f;
        }
		float duration = 0f;

		// transition out the menus
		UIMenu previousMenu = null;
		UIMenu currentMenu = previousMenu = menuStack[menuStack.Count - 1] as UIMenu;
		
		if (currentMenu != null)
		{
			duration = currentMenu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off);
		}

        while (menuStack.Count > 0 && popCount > 0)
        {
            popCount--;
            menuStack.RemoveAt(menuStack.Count - 1);
        }
		UIMenu targetMenu = null;
        currentMenu = null;
        if (menuStack.Count > 0)
        {
			currentMenu = targetMenu = menuStack[menuStack.Count - 1] as UIMenu;
		}


		if (onUIMenuChanged != null)
		{
			onUIMenuChanged(targetMenu, previousMenu); //(new menu, previous menu)
		}


		// transition in the menu being popped back to
		if (currentMenu != null)
		{
			currentMenu.Activate(this);
			duration = Mathf.Max(duration, currentMenu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
			
			// get current menu background
			UIMenu newBackground = GetUIMenuInstance(currentMenu.menuBackground);
			
			if (menuBackground != newBackground && !currentMenu.keepCurrentBackground)
			{
				// transition out current background
				if (menuBackground != null)
				{
					duration = Mathf.Max(duration, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
					menuBackground = null;
				}
				
				// set current background
				if (newBackground != null)
				{
					menuBackground = newBackground;
					menuBackground.Activate(this);
					duration = Mathf.Max(duration, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
				}
			}
		}
		else //transition out the background
		{
			if (menuBackground != null)
			{
				duration = Mathf.Max(duration, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
				menuBackground = null;
			}
		}

		transitioning = duration;
		return duration;
	}

	public void ClearMenuStack()
	{
		ClearMenuStack(false);
	}
	
	public void ClearMenuStack(bool keepCurrentMenu)
	{
		if (menuStack.Count <= 0)
		{
			return;
		}
		if (keepCurrentMenu)
		{
			UIMenu currentMenu = menuStack[menuStack.Count - 1] as UIMenu;
			menuStack.Clear();
			menuStack.Add(currentMenu);
		}
		else
		{
			UIMenu currentMenu = menuStack[menuStack.Count - 1] as UIMenu;
			if (currentMenu != null)
			{
				currentMenu.Deactivate();
			}
			menuStack.Clear();
		}
	}

	public bool IsCurrentMenu(UIMenu menu)
	{
		UIMenu currentMenu = GetCurrentMenu();
		UIMenu testMenu = GetUIMenuInstance(menu);
		return testMenu == currentMenu;
	}

	public UIMenu GetCurrentMenu()
	{
		if (menuStack.Count <= 0)
		{
			return null;
		}
		return menuStack[menuStack.Count - 1];
	}

	void Update()
	{

		if (transitioning > 0)
		{
			transitioning -= DeltaRealtime.deltaRealtime;

		}

	}
	
	public UIMenu GetMenu(string name)
	{
		if (menusDirectory.ContainsKey(name))
		{
			return menusDirectory[name] as UIMenu;
		}
		return null;
	}
}
