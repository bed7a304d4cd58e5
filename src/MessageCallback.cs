/*
 * Sits on a message menu and runs the action the menu was shown with when its confirm button
 * calls Confirm.
 */
using System;
using UnityEngine;

public class MessageCallback : MonoBehaviour
{
	private Action callback;

	public void SetCallback(Action newCallback)
	{
		callback = newCallback;
	}

	public void Confirm()
	{
		if (callback != null)
		{
			callback();
		}
	}
}
