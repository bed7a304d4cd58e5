/*
 * Ties scripts and renderers to minimum quality levels. At Start, and in any frame where the
 * quality level differs from the last one applied, entries whose threshold exceeds the current
 * level are turned off. Scripts are disabled and renderer objects move to the Disabled layer.
 * Entries at or below the level are enabled or take their parent's layer.
 */
using UnityEngine;

public class QualitySettingActivator : MonoBehaviour {
	
	[System.Serializable]
	public class ScriptQuality
	{
		public Behaviour script;
		public int qualityThreshold;
	}
	
	[System.Serializable]
	public class RendererQuality
	{
		public MonoBehaviour renderer;
		public int qualityThreshold;
	}
	
	public ScriptQuality[] scriptQualitySettings;
	public RendererQuality[] rendererQualitySettings;
	
	private int lastQuality;
	
	private int disabledLayer;
	
	// Use this for initialization
	void Start () {
		lastQuality = QualitySettings.GetQualityLevel();
		disabledLayer = LayerMask.NameToLayer("Disabled");
		SetQualitySettings();
	}
	
	void SetQualitySettings()
	{
		int currentQuality = QualitySettings.GetQualityLevel();
		
		if(scriptQualitySettings != null)
		{
			for(int i = 0; i < scriptQualitySettings.Length; i++)
			{
				// E.g. threshold 3 at quality 2 disables the script; raising quality to 3 enables
				// it.
				if(scriptQualitySettings[i].qualityThreshold > currentQuality)
				{
					scriptQualitySettings[i].script.enabled = false;
				}
				else 
				{
					scriptQualitySettings[i].script.enabled = true;
				}
			}
		}
		
		if(rendererQualitySettings != null)
		{
			for(int i = 0; i < rendererQualitySettings.Length; i++)
			{
				if(rendererQualitySettings[i].qualityThreshold > currentQuality)
				{
					rendererQualitySettings[i].renderer.gameObject.layer = disabledLayer;
				}
				else 
				{
					// Restoring copies the parent's layer, so the renderer needs a parent
					// transform.
					rendererQualitySettings[i].renderer.gameObject.layer = rendererQualitySettings[i].renderer.transform.parent.gameObject.layer;
				}
			}
		}
		
		lastQuality = currentQuality;
		
		
	}
	
	// Update is called once per frame
	void Update () {
		int currentQuality = QualitySettings.GetQualityLevel();
		if(lastQuality != currentQuality)
		{
			SetQualitySettings();
		}
	}
}
