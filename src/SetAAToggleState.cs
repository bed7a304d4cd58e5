/*
 * Sets the anti-aliasing toggles from the ANTI_ALIASING pref on start and every enable. A stored 0
 * gives state 0, and any other value gives state 1. With no stored key, the toggles are left as
 * they are.
 */
using UnityEngine;

public class SetAAToggleState : MonoBehaviour
{
	public UIToggle[] AAToggles;
	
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
		if (PlayerPrefs.HasKey("ANTI_ALIASING"))
		{
			int saved = PlayerPrefs.GetInt("ANTI_ALIASING", 0);
			
			if(saved == 0)
			{
				for (int i = 0; i < AAToggles.Length; i++)
				{
					AAToggles[i].QuietlySetToggleState(0);			
				}
				
			}
    		else
			{
				for (int i = 0; i < AAToggles.Length; i++)
				{
					AAToggles[i].QuietlySetToggleState(1);			
				}
			}
		}
	}

}
