/*
 * Marker with no members; Explosion's outer-radius line check stops at colliders carrying it.
 */
using UnityEngine;

public class ExplosionBlocker : MonoBehaviour
{
}
