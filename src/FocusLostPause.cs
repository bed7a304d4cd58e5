/*
 * When the application pauses, pushes the pause menu if one of the listed action menus is current.
 * It does nothing when disablePauseOnFocusLost is set, in the editor while
 * disablePauseOnFocusLostInEditor is set, on resume, or when a needed reference is missing.
 */
using UnityEngine;

public class FocusLostPause : MonoBehaviour
{
	private UIMenuManager menuManager;

	public UIMenu pauseMenu;

	public UIMenu[] actionMenus;

	public bool disablePauseOnFocusLost;

	public bool disablePauseOnFocusLostInEditor = true;

	private void Awake()
	{
		menuManager = UIMenuManager.GetInstance();
	}

	private void OnApplicationPause(bool paused)
	{
		if (!disablePauseOnFocusLost && (!Application.isEditor || !disablePauseOnFocusLostInEditor) && paused && pauseMenu != null && actionMenus != null && menuManager != null)
		{
			bool inActionMenu = false;
			for (int i = 0; i < actionMenus.Length; i++)
			{
				if (menuManager.IsCurrentMenu(actionMenus[i]))
				{
					inActionMenu = true;
					break;
				}
			}
			if (inActionMenu)
			{
				menuManager.TransitionToMenu(pauseMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
			}
		}
	}
}
