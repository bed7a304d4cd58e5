/*
 * Relabels a TextMesh whenever the object tagged Player reports a new movement state, through the
 * stateChanged event it subscribes to in Awake.
 */
using UnityEngine;

public class ActionButtonText : MonoBehaviour
{
	private TextMesh text;
	
	void Awake()
	{
		text = gameObject.GetComponent<TextMesh>();
		CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerMovement>().stateChanged += OnPlayerMovementStateChange;
	}
	
	void OnPlayerMovementStateChange(PlayerMovement.MovementState newState)
	{
		switch(newState)
		{
		case PlayerMovement.MovementState.Run:
			text.text = "Jump";
			break;
			
		// Cover shares Static's label; any other state leaves the text as it was.
		case PlayerMovement.MovementState.Cover:
		case PlayerMovement.MovementState.Static:
			text.text = "Run";
			break;
		}
	}
	
}
