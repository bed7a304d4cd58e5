/*
 * Launches a spawned coin in a random direction through AutoPickup and, for some coins, keeps a
 * minimum velocity afterwards. The launch velocity is clamped by index, and Update enforces the
 * kept floor each frame.
 */
using UnityEngine;

public class CoinSpawn : MonoBehaviour
{
	public float spawnVelocity;
	Vector3 velocity = Vector3.zero;
	
	void Update()
	{
		if (velocity != Vector3.zero)
		{
			// Vector3.Max works per component, so a negative floor component also caps speed in
			// that direction.
			rigidbody.velocity = Vector3.Max(rigidbody.velocity, velocity);	//Keep the coin moving at least at the spawn speed
		}
	}
	
	void AutoPickup(int index)
	{
		velocity = UnityEngine.Random.insideUnitCircle.normalized;
		velocity.y = Mathf.Abs (velocity.y);
		// The first three coins go upward: y at least 0.7 and x within ±0.7, then renormalised.
		if (index < 3)
		{
			if (velocity.y < .7f)
			{
				velocity.y = .7f;
			}
			if (velocity.x > .7f)
			{
				velocity.x = .7f;
			}
			else if (velocity.x < -.7f)
			{
				velocity.x = -.7f;
			}
		}
		else
		{
			// Later coins spread sideways: |x| at least 0.7 and y at most 0.7; x of exactly 0
			// stays.
			if (velocity.x < .7f && velocity.x > 0)
			{
				velocity.x = .7f;
			}
			if (velocity.x > -.7f && velocity.x < 0)
			{
				velocity.x = -.7f;
			}
			if (velocity.y > .7f)
			{
				velocity.y = .7f;
			}
			else if (velocity.y < -.7f)
			{
				velocity.y = -.7f;
			}
		}
		if (index == 0)
		{
			velocity = velocity.normalized*spawnVelocity*.5f;
		}
		else
		{
			velocity = velocity.normalized*spawnVelocity;
		}
		
		rigidbody.velocity = velocity;//The coin will move
		// From index 3, 15% of the launch velocity becomes the floor; zero switches the floor off.
		if (index >= 3)
		{
			velocity = velocity*.15f;
		}
		else
		{
			velocity = Vector3.zero;
		}
	}
}
