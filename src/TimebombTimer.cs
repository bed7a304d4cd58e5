/*
 * Counts a bomb timer down from timeLimit while something is in the scene's Cover, showing seconds
 * and hundredths on FastDigits and ticking faster as time runs out. The timer pauses while
 * PauseTimer calls outnumber UnpauseTimer calls or the cover is empty. At zero it plays the
 * explosion sound and disables the cover. After 75% of that sound's length it kills everything
 * through CharlieZoneArenaActivator. Flashing hides the digits by moving them to disabledLayer.
 * OnPostLoad resets all of this state.
 */
using UnityEngine;

public class TimebombTimer : MonoBehaviour 
{
	private const float interval = 1f;
	
	private Cover coverPoint;
	private FastDigits fastDigits;
	
	public UIElement uiElement;
	
	public AudioClip tickSound;
	public AudioClip explodeSound;
	public AudioSource audioSource;
	
	public float timeLimit = 60;
	
	public LayerMask disabledLayer = 0;
	private int disabledLayerIndex;
	
	public CharlieZoneArenaActivator charlieZoneArea;
	
	private float counter;
	private bool flashDigits = true;
	
	private int defaultLayer;
	
	private float speed = 1.0f;
	
	private float soundLastPlayed = float.MaxValue;
	
	/// <summary>
	/// This is a nesting count, so every PauseTimer needs a matching UnpauseTimer.
	/// </summary>
	private int timerPaused = 0;
	
	public void PauseTimer()
	{
		++timerPaused;	
	}
	
	public void UnpauseTimer()
	{
		--timerPaused;
	}
	
	private bool TimerPaused()
	{		
		if (coverPoint == null)
		{
			return true;
		}
		return timerPaused > 0 || !coverPoint.HasObjectInCover();
	}
	
	public void SetTimerSpeed(float newSpeed)
	{
		speed = newSpeed;
	}
	
	void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
		speed = 1.0f;
		fastDigits = GetComponent<FastDigits>();
		defaultLayer = fastDigits.gameObject.layer;
		counter = timeLimit;
		coverPoint = FindObjectOfType(typeof(Cover)) as Cover;
		charlieZoneArea = FindObjectOfType(typeof(CharlieZoneArenaActivator)) as CharlieZoneArenaActivator;
		// Only the first layer set in disabledLayer is used.
		disabledLayerIndex = LayerMaskUtility.MaskToIndcies(disabledLayer)[0];
		flashDigits = true;
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	// Use this for initialization
	void Start () 
	{
		UpdateTimeDisplay();
	}
	
	public void OnPostLoad()
	{
		counter = timeLimit;
		flashDigits = true;
		UpdateTimeDisplay();
		coverPoint = FindObjectOfType(typeof(Cover)) as Cover;
		charlieZoneArea = FindObjectOfType(typeof(CharlieZoneArenaActivator)) as CharlieZoneArenaActivator;
		soundLastPlayed = float.MaxValue;
		exploded = false;
		killedAll = false;
		// This needs explodeSound to be assigned.
		explodedTimerBuffer = explodeSound.length * 0.75f;
	}
	
	/// <summary>
	/// soundLastPlayed holds the countdown time of the last tick. On first entering a band it snaps
	/// to the threshold with a tick, and then ticks every interval. For example, with threshold 5
	/// and interval 0.5, there is a tick at about 4.98 (marked 5) and the next at 4.5. When
	/// flashing, the digits go off at a tick and come back half an interval later.
	/// </summary>
	private void PlaySoundUnderThreshold(float time, float threshold, float interval, bool flash)
	{
		// always play very first sound
		if (soundLastPlayed > threshold)
		{
			// all of this logic is for digits flashing
			if (flash)
			{
				digitsOff = !digitsOff;
			}
			
			audioSource.PlayOneShot(tickSound); 	
			soundLastPlayed = threshold;	
		}
		
		if (soundLastPlayed - interval >= time)
		{
			// all of this logic is for digits flashing
			if (flash)
			{
				digitsOff = !digitsOff;
			}

			audioSource.PlayOneShot(tickSound); 
			soundLastPlayed -= interval;
		}
		else if (soundLastPlayed - interval * 0.5 >= time)
		{
			if (digitsOff && flash)
			{
				digitsOff = !digitsOff;
			}
		}
	}
	
	private bool exploded = false;
	private bool killedAll = false;
	private bool digitsOff = false;
	private float explodedTimerBuffer;
	
	// Update is called once per frame
	void Update () 
	{	
		if (exploded)
		{
			if (explodedTimerBuffer > 0)
			{
				explodedTimerBuffer -= Time.deltaTime;
			}
			else if (!killedAll)
			{
				killedAll = true;
				charlieZoneArea.KillAllCharlieAndDeactivate();
			}
		}
		
		if (uiElement.State == UIElement.UIElementState.Disabled)
		{
			return;
		}
		
		// correct digits
		if (flashDigits && digitsOff && fastDigits.gameObject.layer != disabledLayerIndex)
		{
			fastDigits.gameObject.SetLayerRecursively(disabledLayerIndex);
		}
		else if (!flashDigits || !digitsOff)
		{
			if (fastDigits.gameObject.layer != defaultLayer)
			{
				fastDigits.gameObject.SetLayerRecursively(defaultLayer);
			}
		}
		
		UpdateTimeDisplay();
		// A paused timer keeps its count and freezes the current flash state.
		if (TimerPaused())
		{
			flashDigits = true;
			return;
		}
		else
		{
			// Bands are checked from finest to coarsest and share soundLastPlayed, so under 5 s
			// the 0.5 s spacing fires first and the 1 s check no longer reaches its tick.
			if (counter < 1)
			{
				PlaySoundUnderThreshold(counter, 1, 0.1f, true);
			}
			
			if (counter < 2)
			{
				PlaySoundUnderThreshold(counter, 2, 0.2f, true);
			}
			
			if (counter < 5)
			{
				PlaySoundUnderThreshold(counter, 5, 0.5f, true);
			}
			
			if (counter < 10)
			{				
				PlaySoundUnderThreshold(counter, 10, 1, true);
			}
			else
			{	
				PlaySoundUnderThreshold(counter, 60, 30, false);
			}
			// While running above 10 s the digits stay visible. Below 10 s, flashDigits is set
			// again after the decrement.
			flashDigits = false;
		}
		
		counter -= Time.deltaTime * speed;
		// Clamping keeps the count between 0 and timeLimit, even with a negative speed.
		counter = Mathf.Clamp(counter, 0, timeLimit);
		
		if (counter <= 0)
		{			
			// exploded latches, so the sound and the cover disable happen once. The top of Update
			// then counts down the buffer before killing.
			if (!exploded)
			{
				exploded = true;
				audioSource.PlayOneShot(explodeSound);
				coverPoint.Disable();
			}
		}
		else if (counter < 10)
		{
			flashDigits = true;
		}
	}
	
	
	private void UpdateTimeDisplay()
	{
		// For example, 7.456 gives 7 and 45, and displays as 745.
		int integerPart = (int)counter;
		int fractionalPart = (int)((counter - integerPart) * 100);
		
		fastDigits.SetDigits(integerPart * 100 + fractionalPart);
	}
}
