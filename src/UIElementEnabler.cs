/*
 * A trigger zone linked to a tagged UI element. After loading it looks up the element and its
 * button by childName, and the Player's PlayerMovement. The hero's main collider entering or
 * leaving notifies PlayerMovement, and leaving also hides help. Enable and Disable forward to the
 * element, and GestureTrigger fires the button's down event.
 */
using UnityEngine;

public class UIElementEnabler : MonoBehaviour 
{
	public bool triggerWithGesture = true;
	public bool helpWhenStuck = true;

	public string uiElementTag;
	public string childName;

	private UIButton button;
	
	private PlayerMovement playerMovement;

	private UIElement uiElement;

	// Use this for initialization
	void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad () 
	{	
		GameObject child = CachedUniqueTagObjectMap.GetObject(childName);
		if (child == null)
		{
			Debug.LogError("UIElementEnabler.Awake() cannot find tagged object " + childName);
		}
		else
		{
			uiElement = child.GetComponent<UIElement>();
			button = child.GetComponent<UIButton>();
		}
		// A missing element is only logged, and Enable and Disable then do nothing.
		if (uiElement == null)
		{
			Debug.LogError("UIElementEnabler.Awake() cannot find uiElement on tagged object " + childName);
		}
		playerMovement = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerMovement>();
	}
	
	public void Enable()
	{
		// The parameterless overloads use the animated, non-instant transition.
		Enable(false);
	}
	
	public void Enable(bool instantTransition)
	{
		if (uiElement != null)
		{
			uiElement.Enable(instantTransition);
		}
	}
	
	public void Disable()
	{
		Disable(false);
	}
	
	public void Disable(bool instantTransition)
	{
		if (uiElement != null)
		{
			uiElement.Disable(instantTransition);
		}
	}
	
	
	
	void OnTriggerEnter(Collider otherCollider)
	{
		// Only the hero's main collider counts, and every other collider is ignored.
		if (otherCollider.gameObject.tag != "HeroMainCollider")
		{
			return;
		}
		playerMovement.OnUIEnablerZoneEnter(this);
	}
	
	void OnTriggerExit(Collider otherCollider)
	{
		if (otherCollider.gameObject.tag != "HeroMainCollider")
		{
			return;
		}
		playerMovement.OnUIEnablerZoneExit(this);
		
		HideHelp();
	}
	
	public void GestureTrigger()
	{
		// Three things are needed: gestures enabled, a button found, and a down event assigned.
		if (triggerWithGesture && button != null && button.onDownEvent != null)
		{	
			button.onDownEvent.Fire();
		}
	}
	
	public void ShowHelp()
	{
		// DontRequireReceiver avoids an error when no component handles DisplayHelp.
		uiElement.SendMessage("DisplayHelp", SendMessageOptions.DontRequireReceiver);
	}
	
	public void HideHelp()
	{
		uiElement.SendMessage("HideHelp", SendMessageOptions.DontRequireReceiver);
	}
}
