using UnityEngine;

public class SceneSpecificSetup : MonoBehaviour
{
	public string defaultMenuName;
	
	void Start ()
	{	
		UIMenuManager uiMenuManager = UIMenuManager.GetInstance();

		uiMenuManager.Initialise();
		
		// Behaviour for scenes with UI but no UI State Machine on the
		// same object
		uiMenuManager.TransitionToMenu( defaultMenuName, 
		                                UIMenuManager.TransitionType.Forward, 
		                                UIMenuManager.StackOptions.Clear, 
		                                UIMenuManager.TransitionOptions.TransitionBoth );

	}
}
