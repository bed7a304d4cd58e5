/*
 * Blends Time.timeScale toward a target over a blend time and back to the scale found at start-up,
 * and scales Time.fixedDeltaTime with it. Callers take a reference with SetTargetTimeScale and
 * release it with ReturnToDefaultTimeScale; time heads back to default only once every reference
 * is released. Update advances a lerp each frame and ends the blend when the target is reached.
 * While PauseGameControl.Paused is set, Update does nothing and new scales are handed to
 * PauseGameControl instead of Time.timeScale. One static instance is shared by all callers.
 */
using UnityEngine;

public class SlowTimeController : MonoBehaviour
{
	enum Phase
	{
		None,
		SlowDown,
		SpeedUp
	};
	/// <summary>
	/// Set by the most recent Awake; GetInstance and the static property read it.
	/// </summary>
	private static SlowTimeController instance;
	private int referenceCount;
	private float latestTime;
	/// <summary>
	/// Target scale of the current or last blend, not the live Time.timeScale.
	/// </summary>
	private float timeScale = 0.2f;
	private float defaultTimeScale;
	private float initalTimeScale = 1.0f;
	/// <summary>
	/// Stays SlowDown until Start runs, so before then the DefaultFixedDeltaTime setter only stores
	/// its value.
	/// </summary>
	private Phase phase = Phase.SlowDown;
	private float inverseBlendTime = 0.1f;
	private bool initialised = false;
	public bool updateFixedDelta = true;
	
	static float originalFixedDeltaTime = 0.016f;
	static float defaultFixedDeltaTime = 0.016f;
	public static float OriginalFixedDeltaTime
	{
		get { return originalFixedDeltaTime; }
	}
	
	public static float DefaultFixedDeltaTime
	{
		// The new step is applied at once only when no blend is running; otherwise it is stored
		// and becomes the base for the next fixedDeltaTime update.
		set { if( instance != null && instance.phase == SlowTimeController.Phase.None ) Time.fixedDeltaTime = instance.updateFixedDelta ? value * instance.timeScale : value; defaultFixedDeltaTime = value; }
	}
	
	public static SlowTimeController GetInstance()
	{
		return instance;
	}
	
	void Awake()
	{
		instance = this;
		Time.fixedDeltaTime = defaultFixedDeltaTime;
	}
	
	void Start ()
	{
		defaultTimeScale = Time.timeScale;
		timeScale = defaultTimeScale;
		phase = Phase.None;
		// Both the remembered step and the default step start from whatever fixedDeltaTime is
		// after Awake.
		originalFixedDeltaTime = defaultFixedDeltaTime = Time.fixedDeltaTime;
		initialised = true;
	}
	
	public void OnLevelWasLoaded(int level)
	{
		// When a level loads after start-up, this drops every held reference and snaps straight
		// back to the default scale.
		if( initialised ) ReturnToDefaultTimeScale(0.0f, true);
	}
	
	public void ReturnToDefaultTimeScale(float blendTime, bool clearReferenceCount)
	{
		if( clearReferenceCount )
			referenceCount = 0;
		else
			referenceCount--;
		
		// Releasing more references than were taken is clamped to zero, and the return to default
		// does not count as a reference itself.
		if( referenceCount <= 0 )
		{
			referenceCount = 0;
			SetTargetTimeScale(defaultTimeScale, blendTime, false);
		}
	}
	
	public void SlowTimeDefault()
	{
		SetTargetTimeScale(0.2f, 0.2f);
	}
	
	public void SpeedTimeDefault()
	{
		ReturnToDefaultTimeScale(1.5f, false);
	}

	public void SetTargetTimeScale(float target, float blendTime)
	{
		SetTargetTimeScale(target, blendTime, true);
	}
	
	void SetTargetTimeScale(float target, float blendTime, bool countReference)
	{
		if( countReference )
			referenceCount++;
	
		// Example with default 1.0: the first zone asks for 0.2 while the scale is 1.0 and the
		// count is 1, so time slows. A second nested zone asking for 0.2 or less with the count at
		// 2 matches no branch and changes nothing. Returning to 1.0 from 0.2 takes the last branch
		// and speeds up.
		if( (target < Time.timeScale || PauseGameControl.Paused) && referenceCount == 1 )
		{
			SlowTime(target, blendTime);
		}
		else if( target > timeScale && target < Time.timeScale )
		{
			SlowTime( target, blendTime );
		}
		else if ( target > timeScale && target > Time.timeScale )
		{
			SpeedTime(target, blendTime);
		}
	}
	
	void SlowTime(float target, float blendTime)
	{
		// A zero or negative blend sets the scale at once and skips the lerp.
		if( blendTime <= 0.0f )
		{
			timeScale = target;
			SetTimeScale(target);
			phase = Phase.None;
			if( updateFixedDelta )
				Time.fixedDeltaTime = defaultFixedDeltaTime * timeScale;
		}
		else
		{
			timeScale = target;
			phase = Phase.SlowDown;
			initalTimeScale = Time.timeScale;
			latestTime = Time.time;
			// Stored as a reciprocal so Update multiplies instead of dividing; 0.2 s gives 5.
			inverseBlendTime = 1.0f / blendTime;
		}
	}
	
	void SetTimeScale( float newTimeScale )
	{
		// While paused, the value goes to PauseGameControl rather than Time.timeScale.
		if( PauseGameControl.Paused )
			PauseGameControl.SetTimeScaleWhenPausedStatic(newTimeScale);
		else
			Time.timeScale = newTimeScale;
	}
	
	void SpeedTime(float target, float blendTime)
	{	
		if( blendTime <= 0.0f )
		{
			timeScale = target;
			SetTimeScale(target);
			phase = Phase.None;
			if( updateFixedDelta )
				Time.fixedDeltaTime = defaultFixedDeltaTime * timeScale;
		}
		else
		{
			timeScale = target;
			phase = Phase.SpeedUp;
			initalTimeScale = Time.timeScale;
			latestTime = Time.time;
			inverseBlendTime = 1.0f / blendTime;
		}
	}
	
	void Update()
	{
		// Returning here freezes any blend until the pause ends.
		if( PauseGameControl.Paused )
		{
			return;
		}
			
		if( phase != Phase.None )
		{
			// Time.time is scaled time, so a slowdown takes longer in real seconds. Example: a
			// blend from 1.0 to 0.2 over 0.2 s gives 0.6 after 0.1 s of game time, and Mathf.Lerp
			// clamps anything past 1.
			float lerp = (Time.time - latestTime) * inverseBlendTime;
			SetTimeScale( Mathf.Lerp(initalTimeScale, timeScale, lerp) );
			
			if( updateFixedDelta )
				Time.fixedDeltaTime = defaultFixedDeltaTime * timeScale;
		}
		
		// The blend ends once the live scale reaches the target, and the scale is then pinned to
		// the target exactly.
		if( phase == Phase.SlowDown && Time.timeScale <= timeScale )
		{
			SetTimeScale(timeScale);
			phase = Phase.None;
			
			if( updateFixedDelta )
				Time.fixedDeltaTime = defaultFixedDeltaTime * timeScale;
		}
		
		if( phase == Phase.SpeedUp && Time.timeScale >= timeScale )
		{
			SetTimeScale(timeScale);
			phase = Phase.None;
			
			if( updateFixedDelta )
				Time.fixedDeltaTime = defaultFixedDeltaTime * timeScale;
		}
	}
}
