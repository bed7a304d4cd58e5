/*
 * Provides the current platform lazily. It reads BuildParameters.platform and caches it only after
 * staticsSet becomes true; earlier reads each log an error and return the uncached value.
 */
using UnityEngine;

public class Platforms : MonoBehaviour
{
    static Platform calculatedPlatform;
    static bool platformCalculated = false;
    public static Platform platform
    {
        get
        {
            if (!platformCalculated)
            {
                calculatedPlatform = BuildParameters.platform;
                platformCalculated = BuildParameters.staticsSet;
            }
            if (!platformCalculated)
            {
                Debug.LogError("platformCalculated == false");
            }
            return calculatedPlatform;
        }
    }

    public const string editorPlatformOverrideKey = "editorPlatformOverride";
}
