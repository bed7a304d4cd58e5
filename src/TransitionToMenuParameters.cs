/*
 * Bundles a target menu name with a UIMenuManager transition type, stack option and transition
 * option, so one serializable object can be edited in the inspector and passed as a whole.
 */
using System;
using UnityEngine;

[Serializable]
public class TransitionToMenuParameters
{
	public string 						menuName;
	public UIMenuManager.TransitionType transitionType;
	public UIMenuManager.StackOptions 	stackOption;
	public UIMenuManager.TransitionOptions transitionOption;

	/// <summary>
	/// The parameterless form gives an empty menu name with Forward, Pop and TransitionBoth.
	/// </summary>
	public TransitionToMenuParameters()
	{
		menuName 			= string.Empty;
		transitionType 		= UIMenuManager.TransitionType.Forward;
		stackOption 		= UIMenuManager.StackOptions.Pop;
		transitionOption	= UIMenuManager.TransitionOptions.TransitionBoth;
	}

	public TransitionToMenuParameters( string newMenuName, UIMenuManager.TransitionType newTransitionType, UIMenuManager.StackOptions newStackOption, UIMenuManager.TransitionOptions newTransitionOption )
	{
		menuName 			= newMenuName;
		transitionType  	= newTransitionType;
		stackOption 		= newStackOption;
		transitionOption	= newTransitionOption;
	}
}
