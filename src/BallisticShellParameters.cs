/*
 * Serializable settings and state for one shell fired along a ballistic arc, with an optional
 * trajectory line. SpawnShell attaches a kinematic shell to a spawn point. Update, a plain method
 * the owner must call, derives launchVelocity from the shell's position, worldTarget and
 * flightTime. FireShell then releases the shell with that velocity and lets the line fade.
 * shellInstance and trajectoryLineInstance hold the single pending shot.
 */
using System;
using UnityEngine;

[Serializable]
public class BallisticShellParameters
{
	public GameObject shell;
	public GameObject trajectoryLine;
	const float DefaultFlightTime = 3.0f;
	const float DefaultLaunchDelay = 1.0f;
	public float flightTime = DefaultFlightTime;
	public float launchDelay = DefaultLaunchDelay;

	public Vector3 launchVelocity = Vector3.zero;
	public Vector3 worldTarget = Vector3.zero;

	private GameObject shellInstance;
	public GameObject ShellInstance
	{
		get { return shellInstance; }
	}

	private GameObject trajectoryLineInstance;
	private bool fired;

	private void OnDisable()
	{
		if (trajectoryLineInstance != null)
		{
			var trajectoryLineScript = trajectoryLineInstance.GetComponent<TrajectoryLine>();
			trajectoryLineScript.StopFade();
			ObjectPoolManager.DestroyPooled(trajectoryLineInstance);
			trajectoryLineInstance = null;
		}
	}

	public void SpawnShell(Transform spawnPoint)
	{
		// Spawning again overwrites the reference, so the earlier shell is no longer tracked here;
		// only a warning is logged.
		if (shellInstance != null)
			Debug.LogWarning("shellInstance will not be pooled");

		shellInstance = ObjectPoolManager.InstantiatePooled(shell, spawnPoint.position, spawnPoint.rotation);
		ShellInstance.transform.parent = spawnPoint;
		// Being kinematic keeps the shell fixed to the spawn point until FireShell.
		shellInstance.rigidbody.isKinematic = true;
	}

	public void SpawnTrajectoryLine(Transform spawnPoint)
	{
		// The line needs an existing shell, because it is placed at the shell's pose.
		if (trajectoryLine != null && shellInstance != null)
		{
			if (trajectoryLineInstance != null)
				Debug.LogWarning("trajectoryLineInstance will not be pooled");

			trajectoryLineInstance = ObjectPoolManager.InstantiatePooled(trajectoryLine, shellInstance.transform.position, shellInstance.transform.rotation);
			TrajectoryLine script = trajectoryLineInstance.GetComponent<TrajectoryLine>();
			script.SetShellParameters(this);
			trajectoryLineInstance.transform.parent = spawnPoint;
		}
	}

	public void FireShellInstant(Vector3 target, Transform spawnPoint, Transform dynamicBin)
	{
		worldTarget = target;
		SpawnShell(spawnPoint);
		// Update must run between spawning and firing, or launchVelocity would still hold the
		// previous shot's value.
		Update();
		FireShell(dynamicBin);
	}

	public void FireShell(Transform dynamicBin)
	{
		// Unity's implicit bool test treats a destroyed bin as absent, so in that case the shell
		// goes to the scene root.
		if (dynamicBin)
		{
			shellInstance.transform.parent = dynamicBin;
			if (trajectoryLineInstance != null)
				trajectoryLineInstance.transform.parent = dynamicBin;
		}
		else
		{
			shellInstance.transform.parent = null;
			if (trajectoryLineInstance != null)
				trajectoryLineInstance.transform.parent = null;
		}
		shellInstance.rigidbody.isKinematic = false;
		shellInstance.rigidbody.velocity = launchVelocity;

		if (trajectoryLineInstance != null)
		{
			// After StartFade the line is no longer tracked, so DestroyShell leaves it to finish
			// fading.
			trajectoryLineInstance.SendMessage("StartFade", SendMessageOptions.DontRequireReceiver);
			trajectoryLineInstance = null;
		}
		// Without DontRequireReceiver, Unity logs an error if the shell has no OnFire handler.
		shellInstance.SendMessage("OnFire");

		shellInstance = null;
	}

	public void Update()
	{
		if (shellInstance != null)
		{
			// The velocity is taken from the shell's live position, which follows the spawn point
			// while the shell is parented.
			launchVelocity = TrajectoryCalculator.GetLaunchVelocity(shellInstance.transform.position, worldTarget, flightTime);
		}
	}

	public void DestroyShell()
	{
		if (shellInstance != null)
		{
			ObjectPoolManager.DestroyPooled(shellInstance);
			shellInstance = null;
		}
		if (trajectoryLineInstance != null)
		{
			ObjectPoolManager.DestroyPooled(trajectoryLineInstance);
			trajectoryLineInstance = null;
		}
		shellInstance = null;
}
}
