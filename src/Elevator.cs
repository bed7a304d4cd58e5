/*
 * Opens elevator doors after delay seconds, playing any attached audio and every assigned door
 * animation at once.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
	public float delay;

	public Animation[] doorAnimations;

	public void OpenElevator()
	{
		Invoke("DelayedOpen", delay);
	}

	public void DelayedOpen()
	{
		if (base.audio != null)
		{
			base.audio.Play();
		}
		for (int i = 0; i < doorAnimations.Length; i++)
		{
			doorAnimations[i].Play();
		}
	}
}
