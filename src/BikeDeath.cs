/*
 * When OnKill arrives, disables each behaviour listed in disableBehaviours. A null or empty list
 * does nothing.
 */
using UnityEngine;

public class BikeDeath : MonoBehaviour
{
    public MonoBehaviour[] disableBehaviours;

	void OnKill(bool gameOver)
	{
        if (disableBehaviours != null && disableBehaviours.Length > 0)
        {
            for (int i = 0; i < disableBehaviours.Length; i++)
                disableBehaviours[i].enabled = false;
        }
	}
}
