/*
 * Sets each resolution toggle to the stored HALF_RES value on start and every enable. Nothing
 * changes when the key is missing, and null arrays or entries are skipped.
 */
using UnityEngine;

public class SetResolutionTogglesState : MonoBehaviour
{

	public UIToggle[] resolutionToggles;
	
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
		if (PlayerPrefs.HasKey("HALF_RES"))
		{
		
			if (resolutionToggles != null)
			{	
			
				for (int i = 0; i < resolutionToggles.Length; i++)
				{
					if (resolutionToggles[i] != null)
					{
						resolutionToggles[i].QuietlySetToggleState(PlayerPrefs.GetInt("HALF_RES"));
					}
				}
				
			}
        }
	}
}
