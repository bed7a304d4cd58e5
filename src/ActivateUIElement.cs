using UnityEngine;

/// <summary>
/// This script will activate a UI element after a delay.
/// </summary>

public class ActivateUIElement : MonoBehaviour {
	
	public float delay = 1.0f; //The delay from when the script starts until the UI element should be activated
	public bool activateAtStart = false; //Whether the UI element should be activated as soon as the script starts
	
	public UIElement uiElement; //The UI element to activate
	
	public bool useGameTime = false; //Whether delay is game time, or just real time. This is important for example when activating UI elements in the level select menu
	
	private bool complete = false; //Whether the element has already been activated
	
	// Use this for initialization
	void Awake () 
	{
		//Disable the script if there's nothing to activate
		if( uiElement == null ) uiElement = GetComponent<UIElement>();
		if( uiElement == null ) enabled = false;
	}
	
	void Start ()
	{
		complete = false;
		
		if( activateAtStart )
		{
			uiElement.Enable();
			complete = true;
		}
		else
		{
			uiElement.Disable();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Count down the timer until the element has supposedly been activated
		if( complete ) return;
		
		if( useGameTime )
		{
			delay -= Time.deltaTime;
		}
		else
		{
			delay -= DeltaRealtime.deltaRealtime;
		}
		
		if( delay <= 0 )
		{
			uiElement.Enable();
			complete = true;
		}
	}
}
