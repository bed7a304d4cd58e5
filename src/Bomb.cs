/*
 * A bomb that explodes on its first collision. It spawns a pooled explosion tagged as an air
 * strike bomb that does not count toward accuracy, then returns itself to the pool. It is
 * destroyed outright if it falls below y = -50.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	
	public GameObject explosionEffect;
	private bool canExplode = true;

	void OnCollisionEnter(Collision collision) 
	{
		Explode(transform.position);
	}
	
	void Start () 
	{
		rigidbody.drag = 0f;
		rigidbody.angularDrag = 0.05f;
		canExplode = true;
	}

	void LateUpdate () 
	{
		if(transform.position.y < -50) 
		{
			Destroy(gameObject);
		}
	}
	
	void Explode (Vector3 impact) 
	{
		if(canExplode) 
		{	
			if(explosionEffect != null) 
			{
				GameObject explosion = ObjectPoolManager.InstantiatePooled(explosionEffect, impact, Quaternion.identity);
				Explosion component = explosion.GetComponent<Explosion>();
				component.weaponType = PlayerGun.WeaponType.AirStrikeBomb;
				component.CountTowardsAccuracy = false;
			}
			ObjectPoolManager.DestroyPooled(gameObject);
			canExplode = false;
		}
	}
}
