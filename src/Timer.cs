/*
 * Works as a stopwatch plus an optional repeating countdown. totalTime counts up from startTime.
 * When useTimeLimit is set, elapseTime counts down from timeLimit, fires onElapesed at each expiry
 * and refills up to repeatCount times. startDelay is used up first. Pause toggles the component's
 * enabled flag, while StopTimer halts until StartTimer runs again, which Start and level loads do
 * when their flags are set.
 */
using UnityEngine;

public class Timer : MonoBehaviour 
{
	public bool useTimeLimit;
	public float startTime;
	
	[SerializeField] private float TimeLimit;
	public float timeLimit
	{
		get{ return TimeLimit; }
		set
		{
			TimeLimit = value;
			// Lowering the limit clamps the time still remaining.
			if (elapseTime > TimeLimit)
			{
				elapseTime = TimeLimit;
			}
		}
	}
	
	[SerializeField] private int RepeatCount;
	public int repeatCount
	{	
		get{ return RepeatCount; }
		set
		{
			RepeatCount = value;
			
			// Lowering the count likewise caps the repeats still to run.
			if (RepeatCount < runningRepeatCount)
			{
				runningRepeatCount = RepeatCount;
			}
		}
	}
	private int runningRepeatCount;
	
	private bool stopped;
	public bool Pause
	{
		get{return !enabled;}
		set{enabled = !value;}
	}
	
	public float startDelay;
	
	public InvokerComponent onElapesed;
	
	private float totalTime;
	
	private float elapseTime;
	
	public bool startOnStart = true;
	
	public bool resetOnLevelLoad = true;
	
	public float initialTimeLimitTotal
	{
		get{ return RepeatCount; }
	}
	
	public float timeTillElapesed
	{
		get{ return elapseTime; }
	}
	
	public float timeTillElapesedTotal
	{
		// For example, 2 s remaining with a 5 s limit and 3 repeats left gives 17 s.
		get{ return elapseTime + timeLimit * runningRepeatCount; }	
	}
	
	public float time
	{
		get{ return totalTime; }
	}

	// Use this for initialization
	void Start () 
	{
		if (startOnStart)
		{
			StartTimer();
		}
	}
	
	void OnLevelWasLoaded(int levelIndex)
	{
		if (resetOnLevelLoad)
		{
			StartTimer();
		}
	}
	
	public void StartTimer()
	{
		stopped = false;
		totalTime = startTime;
		elapseTime = timeLimit;
		runningRepeatCount = RepeatCount;
	}
	
	public void StopTimer()
	{
		stopped = true;
	}
	
	private void DeductTime(ref float timeLeft, ref float deltaTime)
	{
		// This moves as much of the frame time as possible into the delay. A delay of 0.3 with a
		// delta of 0.5 leaves a delay of 0 and a delta of 0.2.
		float deductedTime = Mathf.Min(timeLeft, deltaTime);
		timeLeft -= deductedTime;
		deltaTime -= deductedTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (stopped)
		{
			return;	
		}
		float deltaTime = Time.deltaTime;
		
		if (startDelay > 0)
		{
			DeductTime(ref startDelay, ref deltaTime);
		}
		else
		{
			totalTime += deltaTime;
			
			if (useTimeLimit && elapseTime > 0)
			{
				elapseTime -= deltaTime;
				
				if (elapseTime < 0)
				{
					if (onElapesed)
					{
						onElapesed.Fire();
					}
					
					if (runningRepeatCount > 0)
					{
						runningRepeatCount--;
						// The overshoot carries over: -0.1 plus a 5 s limit leaves 4.9 s.
						elapseTime += timeLimit;
					}
					else
					{
						// A negative repeatCount makes the countdown loop forever, firing at every
						// expiry.
						if( repeatCount >= 0 )
							StopTimer();
						else
						{
							// prevent clamping at 0.0
							elapseTime += timeLimit;
						}
					}
				}
			}
		}
	}
}
