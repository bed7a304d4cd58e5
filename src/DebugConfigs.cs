/*
 * Provides the current debug configuration through a lazy getter. It copies
 * BuildParameters.debugConfig and caches it once staticsSet is true; before that, every read logs
 * an error and returns the uncached value.
 */
using UnityEngine;

public class DebugConfigs : MonoBehaviour
{
    static DebugConfig calculatedDebugConfig;
    static bool debugConfigCalculated = false;
    public static DebugConfig debugConfig
    {
        get
        {
            if (!debugConfigCalculated)
            {
                calculatedDebugConfig = BuildParameters.debugConfig;
                debugConfigCalculated = BuildParameters.staticsSet;
            }
            if (!debugConfigCalculated)
            {
                Debug.LogError("debugConfigCalculated == false");
            }
            return calculatedDebugConfig;
        }
    }

    public const string editorDebugConfigOverrideKey = "editorDebugConfigOverride";
}
