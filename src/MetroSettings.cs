/*
 * Declares an empty MonoBehaviour that can be attached to a Unity object.
 */
using UnityEngine;
using Windows.ApplicationModel.Core;
using Windows.Storage;
using Windows.UI.Core;

public class MetroSettings : MonoBehaviour {
}
