/*
 * Sets every non-null quality toggle to the current quality level index, on start and on every
 * enable.
 */
using UnityEngine;

public class SetQualityToggleState : MonoBehaviour
{
	public UIToggle[] qualityToggles;
	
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
		int currentQualityLevel = QualitySettings.GetQualityLevel();
				
		for (int i = 0; i < qualityToggles.Length; i++)
		{
			if (qualityToggles[i] != null)
			{
				qualityToggles[i].QuietlySetToggleState(currentQualityLevel);
			}
		}
	}
}
