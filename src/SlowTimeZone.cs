/*
 * Trigger volume that asks the shared SlowTimeController to slow time when something enters, and
 * releases that request when it leaves.
 */
using UnityEngine;

public class SlowTimeZone : MonoBehaviour
{
	public SlowTimeController slowTimeController;
	public float timeScale = 0.2f;
	public float slowDownTime = 0.3f;
	public float speedUpTime = 0.3f;
	
	void Awake()
	{
		// This is null if SlowTimeController.Awake has not run yet.
		slowTimeController = SlowTimeController.GetInstance();
	}
	void OnTriggerEnter()
	{
		slowTimeController.SetTargetTimeScale(this.timeScale, this.slowDownTime);
	}
	void OnTriggerExit()
	{
		slowTimeController.ReturnToDefaultTimeScale(this.speedUpTime, false);
	}
}
