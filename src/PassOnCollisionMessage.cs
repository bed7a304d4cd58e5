/*
 * Forwards each collision to every listener through SendMessage, ignoring listeners without a
 * handler.
 */
using UnityEngine;

public class PassOnCollisionMessage : MonoBehaviour 
{
	public GameObject [] listeners;
	
	void OnCollisionEnter (Collision collision)
	{
		for (int i=0; i<listeners.Length; i++)
		{
			listeners[i].SendMessage ("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
		}
	}
}
