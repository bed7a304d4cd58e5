/*
 * Provides the current content edition through a lazy getter. The getter copies
 * BuildParameters.content and caches it only once staticsSet is true; until then, every read logs
 * an error and returns the uncached value.
 */
using UnityEngine;

public class Contents : MonoBehaviour
{
    static Content calculatedContent;
    static bool contentCalculated = false;
    public static Content content
    {
        get
        {
            if (!contentCalculated)
            {
                calculatedContent = BuildParameters.content;
                contentCalculated = BuildParameters.staticsSet;
            }
            if (!contentCalculated)
            {
                Debug.LogError("contentCalculated == false");
            }
            return calculatedContent;
        }
    }

    public const string editorContentOverrideKey = "editorContentOverride";
}
