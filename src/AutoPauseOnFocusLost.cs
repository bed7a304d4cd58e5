/*
 * Logs a warning naming this object whenever the application gains or loses focus.
 */
using UnityEngine;

public class AutoPauseOnFocusLost : MonoBehaviour
{
	public UIMenuManager menuManager;
	public UIMenu pauseMenu;
	
	void OnApplicationFocus(bool focus)
	{
		Debug.LogWarning("AutoPauseOnFocusLost.OnApplicationFocus() is obsolete. gameObject: " + gameObject.name);
	}
	
	
	
}
