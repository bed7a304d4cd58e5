/*
 * Handles the damage message. When an explosion kills the barrel as part of a chain, it spawns a
 * pooled chain-reaction award at the rigidbody position plus an offset. Any kill also reports a
 * destroy_barrel achievement.
 */
using UnityEngine;

public class BarrelAwards : MonoBehaviour
{
	public GameObject chainReaction;
	public Vector3 awardSpawnOffset;
	Transform rigidbodyNode;

	void Awake()
	{
		rigidbodyNode = GetComponentInChildren<Rigidbody>().transform;
	}

	void OnDamaged(Health.OnDamagedParameters parameters)
	{
		if (parameters.chainReaction && parameters.damageType == Health.DamageType.Explosion && parameters.killed)
		{
			SpawnAward(chainReaction, rigidbodyNode.position + awardSpawnOffset);
		}
		if (parameters.killed)
		{
      InGameAchievementManager.ReportAchievement("destroy_barrel", 1);
		}
	}
	
	void SpawnAward(GameObject message, Vector3 worldPosition)
	{
		ObjectPoolManager.InstantiatePooled(message, worldPosition, Quaternion.identity);
	}
}
