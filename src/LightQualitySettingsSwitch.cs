/*
 * Clears the light's culling mask whenever the quality level is at or below lightsOffQualityLevel,
 * and restores the mask captured in Awake otherwise. Update polls the quality level each frame and
 * reapplies only when it changes.
 */
using UnityEngine;

public class LightQualitySettingsSwitch : MonoBehaviour
{
    private LayerMask defaultMask;

	static int lightsOffQualityLevel = 0;
    private LayerMask nothing = 0;

    private int lastQuality;

    private void Awake()
    {
        // Without a light there is nothing to switch, so the component disables itself and Update
        // does not run.
        if (light == null)
        {
            this.enabled = false;
            return;
        }

		// Captured once, before any change, so the original layers can be restored later.
		defaultMask = light.cullingMask;

		SetCullingMask(QualitySettings.GetQualityLevel());

    }

    private void Update()
    {
        int newQuality = QualitySettings.GetQualityLevel();
        if (lastQuality != newQuality)
        {
            SetCullingMask(newQuality);
        }
    }

    /// <summary>
    /// Refresh the lights depending on a the current quality level of the game
    /// </summary>
    /// <param name="qualityLevel">Quality level</param>
    private void SetCullingMask(int qualityLevel)
    {
        lastQuality = qualityLevel;

        // With lightsOffQualityLevel at 0, only quality level 0 or below empties the mask.
        if (qualityLevel <= lightsOffQualityLevel)
        {
            light.cullingMask = nothing;
        }
        else
        {
            light.cullingMask = defaultMask;
        }
    }


   
}
