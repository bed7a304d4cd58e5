/*
 * Sends its transition options to this object's TransitionToMenu message handler.
 */
using UnityEngine;

public class ShowMenu: MonoBehaviour {

	public TransitionToMenuParameters options = new TransitionToMenuParameters();

	public void Show()
	{
		gameObject.SendMessage("TransitionToMenu", options);
	}

}
