using UnityEngine;

public class PlaySoundsRandomly : MonoBehaviour
{
	public float initialAdditionalWait;
	public float minWait;
	public float MaxWait;
	
	public AudioClip[] randomSounds;		// Pick a random sound out of this list to play
	private float nextPlayTime;
	
	public bool playOnlyWhenVisible = true;		// If true, then only play when mainRenderer is visible
	public Renderer mainRenderer;		// The main renderer the monster uses, must be provided if playOnlyWhenVisible is true
	
	public bool stopOnKilled = true;
	
	// Use this for initialization
	void Start ()
	{
		PickNextPlayTime();	
		nextPlayTime += initialAdditionalWait;
	}
	
	void PickNextPlayTime()
	{
		nextPlayTime = Time.time + Random.Range(minWait, MaxWait);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Time.time >= nextPlayTime)
		{
			PlaySound();
		}
	}
	
	void PlaySound()
	{
		if(playOnlyWhenVisible && mainRenderer != null && !mainRenderer.isVisible)
		{
			// Don't play sounds while we are off screen...
			return;
		}
		
		if(audio != null && randomSounds != null && randomSounds.Length > 0)
		{
			int clipToPlay = Mathf.Min(randomSounds.Length - 1 ,Random.Range(0, randomSounds.Length));
			audio.PlayOneShot(randomSounds[clipToPlay]);
		}
		
		PickNextPlayTime();
	}
	
	void OnKill(bool gameOver)
	{
		if(stopOnKilled)
		{
			enabled = false;
		}
	}
}
