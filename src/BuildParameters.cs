/*
 * Copies the Inspector choices for platform, content, quality and debug configuration into static
 * fields on Awake, then sets staticsSet, which the lazy getters in Platforms, Contents, Qualities
 * and DebugConfigs wait for before caching.
 */
using UnityEngine;

public class BuildParameters : MonoBehaviour
{
    public Platform platformSetting = Platform.iOS;
    public Content contentSetting = Content.Freemium;
    public Quality qualitySetting = Quality.Mobile;
    public DebugConfig debugConfigSetting = DebugConfig.Release;

    public static Platform platform = Platform.iOS;
    public static Content content = Content.Freemium;
    public static Quality quality = Quality.Mobile;
    public static DebugConfig debugConfig = DebugConfig.Release;

    public static bool staticsSet = false;

    void Awake()
    {
        platform = platformSetting;
        content = contentSetting;
        quality = qualitySetting;
        debugConfig = debugConfigSetting;
        staticsSet = true;
    }

    void OnEnable()
    {
    }
}
