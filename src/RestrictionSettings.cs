/*
 * Holds one shared Restrictions instance that starts as iOS, Full content, Mobile quality and
 * Release. The field and the object's fields are mutable, so a change made through it is seen by
 * every reader.
 */
using UnityEngine;

public class RestrictionSettings : MonoBehaviour
{
    public static Restrictions currentRestrictions = new Restrictions(Platform.iOS, Content.Full, Quality.Mobile, DebugConfig.Release);
}
