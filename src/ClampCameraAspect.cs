/*
 * Holds only a minimum and a maximum aspect ratio, 1.25 and 16:9 by default, and has no behaviour
 * of its own.
 */
using UnityEngine;

public class ClampCameraAspect : MonoBehaviour
{
	public float minAspect = 1.25f;
	public float maxAspect = 1.7777778f;
}
