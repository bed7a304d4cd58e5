/*
 * Fires an optional InvokerComponent at each of Awake, Start, OnEnable and OnDisable. Any slot
 * left null is skipped.
 */
using UnityEngine;

public class AutomaticInvoke : MonoBehaviour
{
	public InvokerComponent onStart;
	public InvokerComponent onAwake;
	public InvokerComponent onEnabled;
	public InvokerComponent onDisabled;

	// Use this for initialization
	void Awake()
	{
		if (onAwake != null)
			onAwake.Fire();
	}
	void Start()
	{
		if (onStart != null)
			onStart.Fire();
	}
	void OnEnable()
	{
		if (onEnabled != null)
			onEnabled.Fire();
	}
	void OnDisable()
	{
		if (onDisabled != null)
			onDisabled.Fire();
	}
}
