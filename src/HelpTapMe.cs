/*
 * Spawns a pooled help prefab under a parent transform and removes it in response to configured
 * events: start, a timeout, spawn, kill or damage. OnKill switches it off for the rest of that
 * life, and OnSpawn restores the activated and restart settings recorded in Awake.
 */
using UnityEngine;

//! @cond
public class HelpTapMe : MonoBehaviour
{
	public enum DisplayEvents
	{
		Start = 0,
		Timeout,
		OnKill,
		OnDamage,
		OnSpawnTimeout,
		CustomEvent
	}

	/// <summary>
	/// Shared by all instances: the time of the most recent damage to any of them.
	/// </summary>
	private static float lastTimeEvent = 0;
	public Transform parentTransform;
	public GameObject helpAssetPrefab;
	public float showTimeout;
	public float hideTimeout;
	public bool restartTimerOnHide = true;
	public bool activated = true;
	private GameObject helpInstance;
	private bool defaultActivated;
	private bool defaultRestartTimerOnHide;

	public DisplayEvents showWhen , hideWhen;

	public Vector3 offset = Vector3.zero;

	private void Start()
	{
		if (parentTransform == null)
		{
			parentTransform = transform;
		}
		if (showWhen == DisplayEvents.Start)
		{
			DisplayHelp();
		}
		if (showWhen == DisplayEvents.Timeout)
		{
			Invoke("DisplayHelp", showTimeout);
		}

		if (hideWhen == DisplayEvents.Start)
		{
			HideHelp();
		}
		if (hideWhen == DisplayEvents.Timeout)
		{
			Invoke("HideHelp", hideTimeout);
		}
	}

	private void Awake()
	{
		defaultActivated = activated;
		defaultRestartTimerOnHide = restartTimerOnHide;
	}

	private void OnSpawn()
	{
		activated = defaultActivated;
		restartTimerOnHide = defaultRestartTimerOnHide;
		if (showWhen == DisplayEvents.OnSpawnTimeout)
		{
			Invoke("DisplayHelp", showTimeout);
		}
	}

	private void OnKill(bool gameOver)
	{
		activated = false;
		restartTimerOnHide = false;

		if (hideWhen == DisplayEvents.OnKill)
		{
			HideHelp();
		}
	}

	private void OnDamaged()
	{
		if (hideWhen == DisplayEvents.OnDamage)
		{
			HideHelp();
		}
		lastTimeEvent = Time.time;
	}

	public void DisplayHelp()
	{
		if (!activated)
		{
			return;
		}

		CancelInvoke("DisplayHelp");
		// When damage hides the help and showing is timed, showing waits until showTimeout has
		// passed since the last damage. Example: with showTimeout 5 and damage 2 seconds ago, it
		// reschedules in 3 seconds.
		if (hideWhen == DisplayEvents.OnDamage)
		{
			if (showWhen == DisplayEvents.Timeout || showWhen == DisplayEvents.OnSpawnTimeout)
			{
				if (Time.time - lastTimeEvent < showTimeout)
				{
					Invoke("DisplayHelp", (showTimeout - (Time.time - lastTimeEvent)));
					return;
				}
			}
		}

		helpInstance = ObjectPoolManager.InstantiatePooled(helpAssetPrefab, parentTransform.position, Quaternion.identity);
		helpInstance.transform.parent = parentTransform;
		helpInstance.transform.localPosition = offset;
	}

	private void HideHelp()
	{
		CancelInvoke("DisplayHelp");
		if (helpInstance != null)
		{
			helpInstance.transform.parent = null;
			ObjectPoolManager.DestroyPooled(helpInstance);
		}
		// Starts a new show countdown, so the help returns showTimeout after each hide until
		// OnKill clears this flag.
		if (restartTimerOnHide)
		{
			CancelInvoke("DisplayHelp");
			Invoke("DisplayHelp", showTimeout);
		}

		helpInstance = null;
	}
}
//! @endcond
