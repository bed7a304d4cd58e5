/*
 * Sets the crosshair toggles from the CURSOR pref on start and every enable. A stored 0 means the
 * cursor is off and gives state 1. A missing key or any other value gives state 0.
 */
using UnityEngine;

public class SetCrosshairToggleState : MonoBehaviour
{
	public UIToggle[] crosshairToggles;
	
	void Start()
	{
		UpdateToggleStates();	
	}
	
	void OnEnable() //called on bring to front
	{
		UpdateToggleStates();	
	}
	
	void UpdateToggleStates()
	{
		bool isCursorOn = true;
		
		if(PlayerPrefs.HasKey("CURSOR"))
		{
			if( PlayerPrefs.GetInt("CURSOR") == 0)
			{				
				isCursorOn = false;						
			}
		}
		
		if (crosshairToggles != null)
		{			
			for (int i = 0; i < crosshairToggles.Length; i++)
			{
				if(isCursorOn)
				{
					crosshairToggles[i].QuietlySetToggleState(0);
				}
				else
				{
					crosshairToggles[i].QuietlySetToggleState(1);
				}
			}				
			
		}
	}	
}
