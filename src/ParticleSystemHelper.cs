using UnityEngine;

public class ParticleSystemHelper : MonoBehaviour
{	
	public ParticleSystem particleSystemNode;

	public float emissionRate = 2.0f;
	
	public void PlayParticleSystem()
	{
		particleSystemNode.Play();
		particleSystemNode.enableEmission = true;
		
		// Unsure but we see particle popping when the system play is
		// called after enable emission I would expect to play after enable.
		Invoke("SetEmissionRate", 0.01f );
	}

	private void SetEmissionRate()
	{
		// May sets emission rate back to non zero, without PLAY beigin called ..
		particleSystemNode.emissionRate = emissionRate;
	}

	private void StopParticleSystem()
	{
		CancelInvoke();
		particleSystemNode.emissionRate = 0;
		particleSystemNode.enableEmission = false;
		particleSystemNode.Stop();
	}
	
}
