/*
 * Holds inspector-set data only, with no methods of its own: width and height pairs, integer
 * arrays, cameras and a DeltaRealtimeUpdater reference for other code to read.
 */
using UnityEngine;

public class ScreenShotHelper : MonoBehaviour
{
    /// <summary>
    /// Serializable so the width and height pairs can be edited in the inspector as array entries.
    /// </summary>
    [System.Serializable]
    public class Resolutions
    {
        public int width;
        public int height;

        public Resolutions(int _width, int _height)
        {
            width = _width;
            height = _height;
        }
    }

    public Resolutions[] baseCaputerResolutions;

    public int[] superSizes;

    public int[] qualitySettings;

    public Camera[] uiCameras;

    public DeltaRealtimeUpdater realTimeUpdater;
}
