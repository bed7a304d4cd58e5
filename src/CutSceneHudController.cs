/*
 * Switches from the HUD menu to the cut-scene menu and back through the UI menu manager, popping
 * the stack each time. With useTimout set, Update counts down from timeout and switches back once
 * the timer drops below zero. The manager is fetched on first use.
 */
using UnityEngine;

public class CutSceneHudController : MonoBehaviour
{
	public string hudMenuName = "HUD";
	public string cutSceneMenuName = "HUDPauseOnly";
	
	public bool useTimout = false;
	public float timeout = 0.0f;

	private bool cutSceneHudActive = false;
	private float timer = 0.0f;
	
	private UIMenuManager uiMenuManger;

	private void Initialise()
	{
		uiMenuManger = UIMenuManager.GetInstance();
	}

	private void Update()
	{
		if (useTimout && cutSceneHudActive)
		{
			timer -= Time.deltaTime;
			
			if (timer < 0.0f)
			{
				DeactivateCutSceneHUD();
			}
		}
	}


	public void ActivateCutSceneHUD()
	{
		if (uiMenuManger == null)
		{
			Initialise();
		}
	
		cutSceneHudActive = true;
		// Each activation restarts the countdown from the full timeout.
		timer = timeout;
		uiMenuManger.TransitionToMenu(cutSceneMenuName, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Pop);
	}

	public void DeactivateCutSceneHUD()
	{
		if (uiMenuManger == null)
		{
			Initialise();
		}
	
		cutSceneHudActive = false;
		uiMenuManger.TransitionToMenu(hudMenuName, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Pop);
	}
}
