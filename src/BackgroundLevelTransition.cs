/*
 * Keeps a single background across scene loads. A newly started instance copies the old one's
 * camera follow offset, destroys the old object and persists itself.
 */
using UnityEngine;

public class BackgroundLevelTransition : MonoBehaviour
{
    private static BackgroundLevelTransition backgroundInstance = null;
	public FollowXYZ cameraFollow;

	void Start()
	{
        if (backgroundInstance != null)
		{
			cameraFollow.Offset = backgroundInstance.cameraFollow.Offset;
			Destroy(backgroundInstance.gameObject);
		}
        backgroundInstance = this;

        DontDestroyOnLoad(gameObject);
	}
}
