/*
 * Describes one build as a platform, content, quality and debug configuration, and tests whether
 * such descriptions are compatible.
 */
using UnityEngine;

[System.Serializable]
public class Restrictions
{
    public Platform platform;
    public Content content;
    public Quality quality;
    public DebugConfig debugConfig;

    public Restrictions(Platform _platform, Content _content, Quality _quality, DebugConfig _debugConfig)
    {
        platform = _platform;
        content = _content;
        quality = _quality;
        debugConfig = _debugConfig;
    }

    /// <summary>
    /// A dimension conflicts only when both sides are non-All and differ. All therefore
    /// acts as a wildcard on either side, the check is symmetric, and any single conflict
    /// restricts.
    /// </summary>
    public bool Restricted(Restrictions restrictions)
    {
        if (restrictions.platform != Platform.All && platform != Platform.All && restrictions.platform != platform) return true;
        if (restrictions.content != Content.All && content != Content.All && restrictions.content != content) return true;
        if (restrictions.quality != Quality.All && quality != Quality.All && restrictions.quality != quality) return true;
        if (restrictions.debugConfig != DebugConfig.All && debugConfig != DebugConfig.All && restrictions.debugConfig != debugConfig) return true;
        return false;
    }

    public bool Available(Restrictions restrictions)
    {
        return !Restricted(restrictions);
    }

    /// <summary>
    /// Compares against the current build from the static getters, where only the current side's
    /// All is a wildcard. For example, with a current platform of iOS, an instance whose
    /// platform is All is restricted. A current platform of All accepts any instance value.
    /// </summary>
    public bool Restricted()
    {
        if (Platforms.platform != Platform.All && Platforms.platform != platform) return true;
        if (Contents.content != Content.All && Contents.content != content) return true;
        if (Qualities.quality != Quality.All && Qualities.quality != quality) return true;
        if (DebugConfigs.debugConfig != DebugConfig.All && DebugConfigs.debugConfig != debugConfig) return true;
        return false;
    }

    public bool Available()
    {
        return !Restricted();
    }
}
