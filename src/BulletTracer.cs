/*
 * Forwards tracer requests to a shared tracer effect found by name through SharedParticleManager.
 * The lookup runs via a zero-delay Invoke after Awake, or earlier on the first SpawnTracer call.
 */
using UnityEngine;

public class BulletTracer : MonoBehaviour {
	
	public string sharedTracerName;
	
	private SharedBulletTracer sharedTracer;
	
	bool intialised;
	
	public void SpawnTracer(BulletTracerAnchor startAnchor, Vector3 end, float timeSinceShot)
	{
		if (!intialised)
			Initialise();
		sharedTracer.SpawnTracer(startAnchor, end, timeSinceShot);
	}
	
	public void SpawnTracer(Vector3 start, Vector3 end, float timeSinceShot)
	{
		if (!intialised)
			Initialise();
		sharedTracer.SpawnTracer(start, end, timeSinceShot);
	}
	
	private void Awake()
	{
		Invoke("Initialise", 0);
	}
	
	public void Initialise()
	{
		if (sharedTracer == null)
		{
			intialised = true;
			sharedTracer = 
				SharedParticleManager.GetSharedEffect(sharedTracerName).GetComponent<SharedBulletTracer>();
		}
	}
}
