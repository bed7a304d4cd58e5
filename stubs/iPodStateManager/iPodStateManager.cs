// iPodStateManager stand-in: the device's music player. While it plays, it overrides the game's
// music; nothing plays unless the host or a test sets it, and each listener is then sent
// OniPodPlaybackStateChanged.
using System.Collections.Generic;
using UnityEngine;

public static class iPodStateManager
{
    public static List<GameObject> listeners = new List<GameObject>();
    public static bool iPodOverriding { get; private set; }

    public static void SetPlaying(bool playing)
    {
        iPodOverriding = playing;
        foreach (GameObject listener in listeners.ToArray())
            if (listener != null) listener.SendMessage("OniPodPlaybackStateChanged", playing, SendMessageOptions.DontRequireReceiver);
    }
}
