/*
 * A pooled grenade. On fire it starts a fuse, and it explodes when the fuse ends or, if enabled,
 * on hitting a listed layer. Exploding returns it to the pool and spawns a pooled effect at its
 * last position. Any collision can play a bounce sound.
 */
using UnityEngine;

public class Grenade : MonoBehaviour 
{
	public bool explodeOnImpact = false;
	public LayerMask explodeOnImpactLayers;
	public float fuseTime;
	
	public AudioClip bounceSound;
	public GameObject explosionEffect;
	public GameObject directHitCallout;
	
	void OnFire()
	{
		Invoke("Explode", fuseTime);
	}
	
	void Explode()
	{
		// Cancels the pending fuse call so that an impact explosion does not trigger a second one
		// later.
		CancelInvoke("Explode");
		
		// Reads the position before the object goes back to the pool, and spawns the effect there
		// afterward.
		Vector3 storedPos = transform.position;
		ObjectPoolManager.DestroyPooled(gameObject);

		if(explosionEffect != null)
		{
			ObjectPoolManager.InstantiatePooled(explosionEffect, storedPos, Quaternion.identity);
		}
	}
	
	void OnCollisionEnter(Collision collisionInfo)
	{
		if(explodeOnImpact && LayerMaskUtility.Contains(explodeOnImpactLayers, collisionInfo.collider.gameObject.layer))
		{
			ObjectPoolManager.InstantiatePooled(directHitCallout, transform.position, Quaternion.identity);
			Explode();
		}
		
		if(audio != null && bounceSound != null)
		{
			audio.PlayOneShot(bounceSound);
		}
	}
}
