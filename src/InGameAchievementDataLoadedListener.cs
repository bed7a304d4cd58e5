/*
 * A component holding a single public flag and no behaviour of its own.
 */
using UnityEngine;

public class InGameAchievementDataLoadedListener : MonoBehaviour {

  public bool removeMe = true;

}
