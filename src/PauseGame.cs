using UnityEngine;
using UnityEngine.UI;

public class PauseGame : MonoBehaviour {

	/// <summary>
	/// UIMenuManager class instance that is used to manage UI Menu systems
	/// </summary>
	private UIMenuManager manager;
	private PauseGameControlHelper pauseHelper;

	/// <summary>
	/// This method should be called to push a desired UI Menu onto the top of the UI Menu stack
	/// </summary>
	/// <param name="menu">UIMenu class object passed as reference that needs to be displayed</param>
	public void pushMenu(UIMenu menu,UIMenuManager.TransitionType transitionType,UIMenuManager.StackOptions stackOption)
	{
		if (!manager)
		{
			// get instance of UIMenuManager class
			manager = UIMenuManager.GetInstance();
		}
		if (!pauseHelper)
		{
			pauseHelper = (PauseGameControlHelper)this.gameObject.GetComponent("PauseGameControlHelper");
		}
		// if game is not pause that call pause method out here
		if (!pauseHelper.isPaused())
		{
			pauseHelper.Pause();
		}
		// Then push specified UIMenu onto top of the stack 
		manager.TransitionToMenu(menu,transitionType,stackOption);
	}

	/// <summary>
	/// This method should be called to pop a desired UI Menu out of stack
	/// </summary>
	public void popMenu()
	{
		if (!manager)
		{
			// get instance of UIMenuManager class
			manager = UIMenuManager.GetInstance();
		}
		if (!pauseHelper)
		{
			pauseHelper = (PauseGameControlHelper)this.gameObject.GetComponent("PauseGameControlHelper");
		}
		// if game is paused that call unpause method out here
		if (pauseHelper.isPaused())
		{
			pauseHelper.Unpause();
			manager.PopTransitionMenu(UIMenuManager.TransitionType.Back);
		}
		else
		{
			manager.PopTransitionMenu(UIMenuManager.TransitionType.Back);
		}
	}

	/// <summary>
	/// this method should be called to pop Done Menu that will handle the completion of mission
	/// </summary>
	public void popDoneMenu()
	{
		if (!manager)
		{
			// get instance of UIMenuManager class
			manager = UIMenuManager.GetInstance();
		}
		if (!pauseHelper)
		{
			pauseHelper = (PauseGameControlHelper)this.gameObject.GetComponent("PauseGameControlHelper");
		}
		// if game is paused that call unpause method out here
		if (pauseHelper.isPaused())
		{
			pauseHelper.Unpause();
			manager.PopTransitionMenu(UIMenuManager.TransitionType.Back);
		}
		else
		{
			// pop the top most menu as it contain PauseMenu in it
			manager.TransitionToBottomMenu(UIMenuManager.TransitionType.ForwardAlternative);
		}
	}
}
