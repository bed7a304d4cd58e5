/*
 * Sets this object's AudioSource to ignore listener pause once in Awake, then disables itself.
 */
using UnityEngine;
public class PausedSoundListener : MonoBehaviour {

    void Awake () {
        audio.ignoreListenerPause = true;
        enabled = false;
    }
}
