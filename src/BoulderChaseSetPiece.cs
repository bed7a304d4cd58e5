/*
 * Resets the boulder to its start position, kinematic, not rolling and silent, then shows the
 * cutscene HUD and restarts this object's animation.
 */
using UnityEngine;

public class BoulderChaseSetPiece : MonoBehaviour {
	
	public GameObject boulder;

	// Use this for initialization
	void Start () {
		boulder.transform.localPosition = Vector3.zero;
		boulder.rigidbody.isKinematic = true;
		boulder.GetComponent<BoulderRoll>().rolling = false;
		GetComponent<CutSceneHudController>().ActivateCutSceneHUD();
		boulder.audio.Stop();
		animation.Stop();
		animation.Play();
	}
	

}
