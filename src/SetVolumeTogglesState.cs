using UnityEngine;

public class SetVolumeTogglesState : MonoBehaviour
{
	public UIToggle[] musicMuteToggles;
    public UIToggle[] soundMuteToggles;

	void Start ()
	{
        UpdateToggleStates();
	}

    void OnEnable() //called on bring to front
    {
        UpdateToggleStates();
    }
    
    void UpdateToggleStates()
	{
		//Defaults to 0.
		int muteSetting = 0;
		
		//If it goes full mute, then set to full mute (1).
		if (PlayerPrefs.HasKey("MuteMusic"))
		{
			muteSetting = PlayerPrefs.GetInt("MuteMusic");
		}
		//If it is already full mute on init UI, then don't reverse mute setting in UI.
		if (muteSetting != 1)
		{
			//See where in the lower scale it is, or leave it at the saved position.
		    if(Qualities.quality == Quality.Deluxe)
		    {
				float Value = PlayerPrefs.GetFloat("MusicVolume", 1f);
				if (Value < 0.49f)
				{
					//If it is below the first tick, then switch the toggle to the first position.
					muteSetting = 2;
				}
				else if (Value < 0.74f)
				{
					//If it is above the first tick, but below the second, then switch to second position.
					muteSetting = 3;
				}
				else if (Value < 0.99f)
				{
					//Above second, but below full on volume setting, switch to full position.
					muteSetting = 4;
				}
			}

		}
		
        for (int i=0; i < musicMuteToggles.Length;i++ )
        {
            if (musicMuteToggles[i] != null)
            {
                musicMuteToggles[i].QuietlySetToggleState(muteSetting);
            }
        }

        int muteSoundSetting = 0;

        if(PlayerPrefs.HasKey("MuteAllSound"))
        {
            muteSoundSetting = PlayerPrefs.GetInt("MuteAllSound");
        }
        if(muteSoundSetting!=1)
        {
            if(Qualities.quality == Quality.Deluxe)
		    {
                float Value = PlayerPrefs.GetFloat("Volume", 1f);
                if(Value < 0.49f)
	            {
                    muteSoundSetting = 2;
	            }
                else if(Value < 0.74f)
                {
                    muteSoundSetting = 3;
                }
                else if(Value < 0.99f)
                {
                    muteSoundSetting = 4;
                }
            }
        }

        for (int i=0; i < soundMuteToggles.Length; i++)
        {
            if (soundMuteToggles[i] != null)
            {
                soundMuteToggles[i].QuietlySetToggleState(muteSoundSetting);
            }
        }        
    }
}
