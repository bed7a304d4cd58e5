/*
 * Keeps a static reference to the most recently awoken instance and keeps its GameObject alive
 * across scene loads, so other scripts can reach it.
 */
using UnityEngine;

public class AudioControllerSingleton : MonoBehaviour
{
	private static AudioControllerSingleton singletonInstance;

	public static AudioControllerSingleton GetInstance()
	{
		return singletonInstance;
	}

	public static bool InstanceExists()
	{
		return singletonInstance != null;
	}

	void Awake()
	{
		singletonInstance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable() { }
}
