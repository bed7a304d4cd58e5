/*
 * Deactivates the assigned GameObject whenever its public disable method is called.
 */
using UnityEngine;

public class DisableLevelSelect : MonoBehaviour {
	public GameObject thisgameobject;
	public void disable(){
		thisgameobject.active = false;
	}
}
