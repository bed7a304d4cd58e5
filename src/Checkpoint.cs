/*
 * Reacts to anything entering its trigger by setting the spawn clip's speed to 1, playing the
 * attached audio and showing the checkpoint text messageDelay seconds later.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	public AnimationClip spawnAnimation;
	public Animation animationNode;
	public GameObject checkPointEffect;
	public Vector3 effectOffset = Vector3.zero;
	public string checkpointMessage = "Checkpoint";
	public float messageDelay = 0.3f;
	
	private InfoMessage infoMessage;
	
	private void Awake()
	{
		infoMessage = InfoMessage.GetInstance();
	}
	
	private void OnTriggerEnter()
	{
		animationNode[spawnAnimation.name].speed = 1f;
		audio.Play();

		Invoke("ShowCheckpointMessage", messageDelay);
	}
	
	private void ShowCheckpointMessage()
	{
		infoMessage.Display(checkpointMessage, true, true);
	}
}
