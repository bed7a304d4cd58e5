/*
 * Initialises the assigned invoker and fires it once on Start.
 */
using UnityEngine;

public class InvokeOnStart : MonoBehaviour
{
	public InvokerComponent startInvoker;
	
	void Start()
	{
		if ( startInvoker != null )
		{
			startInvoker.invoker.InitialiseInvokers();
			startInvoker.Fire();
		}
	}
}
