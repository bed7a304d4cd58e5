/*
 * Provides the current quality level lazily. It copies BuildParameters.quality and caches it once
 * staticsSet is true; until then, each read logs an error and returns the uncached value.
 */
using UnityEngine;

public class Qualities : MonoBehaviour
{
    static Quality calculatedQuality;
    static bool qualityCalculated = false;
    public static Quality quality
    {
        get
        {
            if (!qualityCalculated)
            {
                calculatedQuality = BuildParameters.quality;
                qualityCalculated = BuildParameters.staticsSet;
            }
            if (!qualityCalculated)
            {
                Debug.LogError("qualityCalculated == false");
            }
            return calculatedQuality;
        }
    }
    public const string editorQualityOverrideKey = "editorQualityOverride";
}
