using UnityEngine;

/// <summary>
/// Activates another script 
/// </summary>
public class ActivateScript : MonoBehaviour
{
	public MonoBehaviour activateMe;
	
	/// <summary>
	/// Activates the attached script
	/// </summary>
	public void ActivateAttachedScript() 
	{
		if (activateMe != null)
		{
			activateMe.enabled = true;
		}
	}
}
