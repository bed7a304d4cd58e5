/*
 * Keeps shot and hit tallies in StatCounter objects and derives a whole-number accuracy percentage
 * from them. The percentage is recomputed after each AddShot or AddHit call and again every frame.
 */
using UnityEngine;

public class AccuracyCounter : MonoBehaviour {
	public StatCounter totalShots;
	public StatCounter totalHits;
	public StatCounter accuracy;
	public bool enableOver100PercentAccuracy = true;

	private void UpdateAccuracy()
	{
		this.accuracy.Count = this.GetAccuracy();
	}

	public void AddShot()
	{
		this.totalShots.Count++;
		this.UpdateAccuracy();
	}

	public void AddHit()
	{
		if (this.totalShots.Count > this.totalHits.Count || this.enableOver100PercentAccuracy)
		{
			this.totalHits.Count++;
		}
		this.UpdateAccuracy();
	}

	private void Update()
	{
		this.UpdateAccuracy();
	}

	public int GetAccuracy()
	{
		if (this.totalShots.Count > 0)
		{
			// The cast truncates, so 2 hits out of 3 shots gives 66 rather than 67.
			return (int)((float)this.totalHits.Count / (float)this.totalShots.Count * 100f);
		}
		return 0;
	}
}
