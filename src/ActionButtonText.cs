using UnityEngine;

public class ActionButtonText : MonoBehaviour
{
	private TextMesh text;
	
	void Awake()
	{
		text = gameObject.GetComponent<TextMesh>();
	}
	
	void OnPlayerMovementStateChange(PlayerMovement.MovementState newState)
	{
		switch(newState)
		{
		case PlayerMovement.MovementState.Run:
			text.text = "Jump";
			break;
			
		case PlayerMovement.MovementState.Cover:
		case PlayerMovement.MovementState.Static:
			text.text = "Run";
			break;
		}
	}
	
}
