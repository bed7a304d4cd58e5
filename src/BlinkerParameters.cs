/*
 * Starts a blink effect on a set of renderers when the chosen event occurs. Start, the collision,
 * shot and blink-event handlers, a timer or CustomTimeout can each lead to StartBlink, which takes
 * a pooled blinker instance, hands it the targets, plays the clip on it and schedules BlinkOver
 * for when the clip ends. BlinkOver may spawn an end effect and then recycles or deactivates this
 * object. The blinkingStarted flag, cleared in Start, blocks repeat blinks unless multiBlink is
 * set.
 */
using UnityEngine;

public class BlinkerParameters : MonoBehaviour
{
	public enum BlinkEvent
	{
		Start,
		OnCollisionEnter,
		OnTimeout,
		OnShot,
		OnBlinkEvent,
		OnCustomTimeout
	}

	public AnimationClip animationClip;
	public Renderer[] targets;

	public float timeout = 1f;

	public bool pooled = true; //recycle me after blink
	public bool startTargetsVisible = true;
	public bool blinkOnStart;
	public bool recycleAfterBlink;
	public bool multiBlink;
	public GameObject blinker;

	public bool spawnBlinkOverEffect;
	private bool blinkingStarted;

	public BlinkEvent startBlinkWhen;
	public GameObject blinkOverEffect;
	public Transform effectSpawn;



	private void Awake()
	{
		if (effectSpawn == null)
			effectSpawn = transform;
	}

	//reset targets
	public void Start ()
	{
		// Cancels any StartBlink or BlinkOver still pending from earlier calls, so none can fire
		// after this reset.
		CancelInvoke();
		blinkingStarted = false;

		if (blinker == null)
		{
			Debug.LogWarning(gameObject.name + " " + GetType().Name +
			                 ".StartBlink(): no blinker set.");
			// With the component disabled, every later StartBlink returns 0 at its first check.
			enabled = false;
		}

		if (blinkOnStart && startBlinkWhen == BlinkEvent.Start)
			StartBlink ();

		// OnTimeout blinks timeout seconds after Start; with the default of 1 that is one second
		// later.
		if (startBlinkWhen == BlinkEvent.OnTimeout)
			Invoke("StartBlink", timeout);

		//show visible targets if there are any
		if (startTargetsVisible) {
			// Null entries in targets are skipped.
			for (int i = 0; i < targets.Length; ++i) {
			
				Renderer target = targets [i];
				if (target != null)
					target.enabled = true;
			}
		}
	}

	private void OnBlinkEvent()
	{
		if (startBlinkWhen == BlinkEvent.OnBlinkEvent)
			StartBlink();
	}

	private void OnEndOfLevelAutoPool()
	{
		// End-of-level pooling removes only objects whose blink has started and that would recycle
		// anyway; pending invokes are cancelled first so BlinkOver cannot run on the recycled
		// object.
		if (blinkingStarted && recycleAfterBlink)
		{
			CancelInvoke();
			Disable();
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (startBlinkWhen == BlinkEvent.OnCollisionEnter)
			StartBlink();
	}

	private void OnShot(Shootable.OnShotParameters shotParameters)
	{
		if (startBlinkWhen == BlinkEvent.OnShot)
		{
			StartBlink();
		}
	}

	public void CustomTimeout()
	{
		if (startBlinkWhen == BlinkEvent.OnCustomTimeout)
			Invoke("StartBlink", timeout);		
	}

	//returns time to complete blink in seconds
	public float StartBlink()
	{
		// Returns 0 without blinking when the component is disabled, or when a blink already
		// started and multiBlink is off.
		if (!enabled || (blinkingStarted && !multiBlink))
			return 0f;

		// The flag is set before the target and blinker checks, so a failed attempt still counts
		// as started and blocks later attempts when multiBlink is off.
		blinkingStarted = true;
		if (targets.Length == 0)
		{
			Debug.LogWarning("There are no targets in BlinkerParameters on " +
			                 gameObject.name + ".");
			return 0f;
		}

		if (blinker == null)
		{
			Debug.LogWarning(gameObject.name + " " + GetType().Name +
			                 ".StartBlink(): no blinker set.");
			return 0f;
		}

		//blinker creates prefab from clip and targets, main script calls BlinkOver()
		GameObject effect = ObjectPoolManager.InstantiatePooled(blinker.gameObject, transform.position, transform.rotation);
		Blinker script = effect.GetComponent<Blinker>();
		script.targets = targets;
		script.Initialise();
		effect.animation.Play(animationClip.name);
		float blinkTimeToComplete = animationClip.length;

		//fallback in case animation doesn't complete the blink
		script.Invoke("Disable", blinkTimeToComplete );
		// Both timers use the clip length, so with a 0.8 s clip the blinker's own Disable and this
		// object's BlinkOver are both scheduled 0.8 s after this call.
		Invoke("BlinkOver", blinkTimeToComplete );

		return blinkTimeToComplete;
	}

	//recycle or disable blinker after animation clip has played over
	private void BlinkOver()
	{
		if (spawnBlinkOverEffect && blinkOverEffect != null)
		{
			ObjectPoolManager.InstantiatePooled( blinkOverEffect, effectSpawn.position, Quaternion.identity);
		}

		if ( recycleAfterBlink)
			Disable();
	}

	private void Disable()
	{
		// pooled chooses between handing the object back to ObjectPoolManager and simply
		// deactivating it.
		if (pooled)
			ObjectPoolManager.DestroyPooled(gameObject);
		else
			gameObject.SetActive(false);
	}
}
