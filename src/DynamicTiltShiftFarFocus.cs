/*
 * Declares an empty MonoBehaviour, which adds no behaviour when attached.
 */
using UnityEngine;

public class DynamicTiltShiftFarFocus : MonoBehaviour
{
}
