/*
 * Spawns pooled effects in order. Start records the time. Each Update then spawns every entry
 * whose delay has passed and disables the component once the list is used up or null.
 */
using System;
using UnityEngine;

public class EffectsChoreograph : MonoBehaviour
{
	[Serializable]
	public class ChoreographedEffect
	{
		public Transform spawn;

		public float delay;

		public GameObject effect;
	}

	public ChoreographedEffect[] choreographedEffects;

	private float lastTime;

	private int index;

	private void Start()
	{
		base.enabled = true;
		index = 0;
		lastTime = Time.time;
	}

	private void Update()
	{
		if (choreographedEffects == null || choreographedEffects.Length <= index)
		{
			base.enabled = false;
			return;
		}
		// Each spawn resets lastTime, so every delay counts from the previous spawn. Several
		// entries can fire in one frame: delays 1, 0, 2 fire at 1s, 1s and 3s.
		while (true)
		{
			if (choreographedEffects.Length <= index)
			{
				base.enabled = false;
				break;
			}
			float elapsed = Time.time - lastTime;
			if (!(elapsed >= choreographedEffects[index].delay))
			{
				break;
			}
			lastTime = Time.time;
			SpawnEffect(choreographedEffects[index]);
			index++;
		}
	}

	private void SpawnEffect(ChoreographedEffect effect)
	{
		ObjectPoolManager.InstantiatePooled(effect.effect, effect.spawn.position, effect.spawn.rotation);
	}
}
