/*
 * Gives each GUI object a four-state machine (Disabled, Normal, Hover, Active) that the manager
 * drives through the Input* methods. Each of these stores the input, may change state, forwards
 * the event by SendMessage to this GameObject's components and, when blockInput is set, marks the
 * input processed. A state change is recorded at once, but its animation waits: ChangeState stores
 * a pending request and LateUpdate plays the authored transitions one enum step at a time.
 * Disabling runs through UIElementManager.DisableUIElement, which moves the object to a disabled
 * layer through Disable(int, bool); Enable and RecieveInput restore the saved layer.
 */
using UnityEngine;
using System;

/// <summary>
/// Base class for objects in the GUI. Provides methods for recieving input, as
/// well as animatin control and basic GUI state management.
/// </summary>
public class UIElement : MonoBehaviour
{
	/// <summary>
	/// Inspector-authored set of clips played when the element moves directly from fromState to
	/// toState; inspectorFoldout only holds editor display state.
	/// </summary>
	[Serializable]
	public class UIElementTransition
	{
		public UIElement.UIElementState fromState;
		public UIElement.UIElementState toState;
		public AnimationClip[] animations;
		
		public bool inspectorFoldout;
		
		public UIElementTransition( UIElement.UIElementState newFromState, UIElement.UIElementState newToState, AnimationClip[] newAnimations )
		{
			fromState = newFromState;
			toState = newToState;
			animations = newAnimations;
			
			inspectorFoldout = false;
		}
		
		/// <summary>
		/// Plays every clip on target. Each clip is rewound to time 0 and sampled before Play, so
		/// it starts from its first pose. With instantTrasition it is then set to normalized time 1
		/// and sampled, so the final pose shows this frame. Null clips and clips missing from the
		/// Animation component are logged and skipped, and the remaining clips still play.
		/// </summary>
		public void Trigger( Animation target, bool instantTrasition, bool debug )
		{
			if ( animations != null )
			{
				for ( int i = 0; i < animations.Length; i++ )
				{
					AnimationClip anim = animations[i];
					
					bool found = false;
					if ( anim == null )
					{
						Debug.LogWarning(target.gameObject.GetType().Name+" "+target.gameObject.name+" transition from "+fromState+" to "+toState+": an animation is null.");
					}
					else
					{
						// The Animation indexer yields null when no state has this clip's name.
						found = target[anim.name] != null;
						
						if ( found == false )
						{
							Debug.LogWarning(target.gameObject.GetType().Name+" "+target.gameObject.name+" transition from "+fromState+" to "+toState+" failed to set animation "+anim.name+".");
						}
						else
						{
							if ( debug == true )
							{
								Debug.Log(this.GetType().Name+".Trigger(): playing state transition animation "+anim.name+".");
							}

							target[anim.name].normalizedTime = 0;
							target.Sample();
							target.Play(anim.name);
							if ( instantTrasition == true )
							{
								target[anim.name].normalizedTime = 1;
								target.Sample();
							}
						}
					}
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// A state change whose animation has not played yet: the state before the first change in a
	/// frame, and the latest target, merged by ChangeState.
	/// </summary>
	private class TransitionRequest
	{
		public UIElement.UIElementState stateFrom = UIElement.UIElementState.Normal;
		public UIElement.UIElementState stateTo = UIElement.UIElementState.Normal;
		public bool instantTransition;
		
		public TransitionRequest( UIElement.UIElementState _from, UIElement.UIElementState _to, bool _instantTansition )
		{
			stateFrom = _from;
			stateTo = _to;
			instantTransition = _instantTansition;
		}
	}
	
	
	
	/// <summary>
	/// The order matters: LateUpdate walks these ordinal values, so one change plays each
	/// neighbouring transition in between.
	/// </summary>
	public enum UIElementState {Disabled, Normal, Hover, Active}
	
	
	
	public bool activateChildrenWhileActive;
	
	public bool debugState;
	public Animation animationComponent;
	
	/// <summary>
	/// Camera-to-element distance, written by the manager when a press begins on this element;
	/// CheckElementWithInput uses it as the depth at which the hover buffer becomes a world radius.
	/// </summary>
	public float ActivationDistance;
	/// <summary>
	/// Every entry whose from/to pair matches a step is triggered, not only the first one.
	/// </summary>
	[HideInInspector] public UIElementTransition[] transitions;
	
	public bool startDisabled;
	public bool blockInput = true;
	
	/// <summary>
	/// Layer saved before the object moves to the disabled layer, and restored by Enable and
	/// RecieveInput.
	/// </summary>
	private int originalUILayer;
	
	/// <summary>
	/// Blocks TriggerTransition until Start has run.
	/// </summary>
	private bool suspendTransitions = true;
	
	/// <summary>
	/// The input this element last received; the manager compares its id with each frame's inputs
	/// to route them here.
	/// </summary>
	private UIElementInputData lastUIElementInputData = new UIElementInputData();
	
	public UIElementInputData LastUIElementInputData { get { return lastUIElementInputData; } }
	
	private UIElement.UIElementState state = UIElement.UIElementState.Normal;
	
	public UIElement.UIElementState State { get { return state; } }
	
	private TransitionRequest pendingTransition;
	
	private void Awake()
	{
		// Falls back to an Animation on the same GameObject when none is assigned.
		if ( animationComponent == null )
		{
			animationComponent = this.GetComponent<Animation>();
		}
	}
	
	// Use this for initialization
	private void Start ()
	{
		// Disable goes through the manager, so if no manager instance exists yet nothing happens
		// and the element starts Normal.
		if ( startDisabled == true )
		{
			Disable();
		}
		
		suspendTransitions = false;
	}
	
	private void TriggerTransition( UIElement.UIElementState fromState, UIElement.UIElementState toState, bool instantTransition )
	{
		if ( suspendTransitions == true )
		{
			return;
		}
		
		// A step with no authored transition plays nothing.
		for ( int i=0; i<transitions.Length; i++ )
		{
			UIElement.UIElementTransition trans = transitions[i];
			
			if ( trans.fromState == fromState && trans.toState == toState )
			{
				if ( debugState == true )
				{
					Debug.Log(this.GetType().Name+".TriggerTransition(): Transitioning from state: "+fromState.ToString()+" to state "+toState.ToString()+".");
				}
				
				trans.Trigger( animationComponent, instantTransition, debugState );
			}
		}
	}
	
	private void ChangeState( UIElement.UIElementState newState )
	{
		ChangeState( newState, false );
	}
	
	/// <summary>
	/// Sets the new state at once, so State reports it immediately, while the animation waits for
	/// LateUpdate. Repeated changes in one frame keep the first from-state and overwrite the target
	/// and the instant flag, so Normal to Hover to Active in one frame becomes a single request
	/// from Normal to Active.
	/// </summary>
	private void ChangeState( UIElement.UIElementState newState, bool instantTransition )
	{
		if ( state == newState )
		{
			return;
		}
		
		if ( debugState == true)
		{
			Debug.Log(this.GetType().ToString()+" "+this.gameObject.name+" state Changed to " + newState.ToString());
		}
		
		if ( pendingTransition == null )
		{
			pendingTransition = new TransitionRequest( state, newState, instantTransition );
		}
		else
		{
			pendingTransition.stateTo = newState;
			pendingTransition.instantTransition = instantTransition;
		}
		
		state = newState;
	}
	
	public void LateUpdate()
	{
		// Example: Disabled(0) to Active(3) triggers 0 to 1, 1 to 2 and 2 to 3. Active(3) to
		// Normal(1) uses incr -1 and triggers 3 to 2, then 2 to 1. If merged changes end where
		// they began, such as Normal to Hover to Normal, stateFrom equals stateTo, the loop
		// condition fails at once and nothing plays.
		if ( pendingTransition != null )
		{
			int stateFrom = (int)pendingTransition.stateFrom;
			int stateTo = (int)pendingTransition.stateTo;
			int incr = 1;
			
			if ( stateFrom > stateTo )
			{
				incr = -1;
			}
			
			// The loop stops when i has gone one step past stateTo.
			for ( int i=stateFrom+incr; (stateTo-i!=-incr); i+=incr )
			{
				TriggerTransition( (UIElementState)stateFrom, (UIElementState)i, pendingTransition.instantTransition );
				stateFrom = i;
			}
			
			pendingTransition = null;
		}
	}
	
	/// <summary>
	/// This handler assigns blockInput directly, so a non-blocking element sets processed to false;
	/// the other handlers only ever set it to true.
	/// </summary>
	public void InputDown( UIElementInputData inputData )
	{
		lastUIElementInputData = new UIElementInputData( inputData );
		ChangeState( UIElement.UIElementState.Active );
		
		// SendMessage calls a method of this name on each component of this GameObject, and
		// DontRequireReceiver keeps it silent when none has one.
		this.SendMessage( "OnInputDown", inputData, SendMessageOptions.DontRequireReceiver );
		inputData.processed = blockInput;
	}
	
	public void InputUp( UIElementInputData inputData )
	{
		lastUIElementInputData = new UIElementInputData( inputData );
		ChangeState( UIElement.UIElementState.Hover );
		
		this.SendMessage( "OnInputUp", inputData, SendMessageOptions.DontRequireReceiver );
		if (blockInput ) {
			inputData.processed = blockInput;
		}
	}
	
	public void InputCancel( UIElementInputData inputData )
	{
		lastUIElementInputData = new UIElementInputData( inputData );
		ChangeState( UIElement.UIElementState.Normal );
		
		this.SendMessage( "OnInputCanceled", inputData, SendMessageOptions.DontRequireReceiver );
		if ( blockInput ) {
			inputData.processed = blockInput;
		}
	}
	
	public void InputHoverBegin( UIElementInputData inputData )
	{
		lastUIElementInputData = new UIElementInputData( inputData );
		ChangeState( UIElement.UIElementState.Hover );
		
		this.SendMessage( "OnInputHoverBegin", inputData, SendMessageOptions.DontRequireReceiver );
		if ( blockInput ) {
			inputData.processed = blockInput;
		}
	}
	
	/// <summary>
	/// Hover passed up from a descendant element. There is no input to store, so the stored input
	/// is only marked invalid, the child is forwarded instead and processed is not touched.
	/// </summary>
	public void InputHoverBegin( UIElement childElement )
	{
		lastUIElementInputData.valid = false;
		ChangeState( UIElement.UIElementState.Hover );
		
		this.SendMessage( "OnInputHoverBegin", childElement, SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// The manager may pass null here. Only the stored input's valid flag changes, and the argument
	/// is forwarded as it is.
	/// </summary>
	public void InputHoverEnd( UIElementInputData inputData )
	{
		lastUIElementInputData.valid = false;
		ChangeState( UIElement.UIElementState.Normal );
		
		this.SendMessage( "OnInputHoverEnd", inputData, SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// Moved, stationary and tapped events never change state.
	/// </summary>
	public void InputMoved( UIElementInputData inputData )
	{
		lastUIElementInputData = new UIElementInputData( inputData );
		this.SendMessage( "OnInputMoved", inputData, SendMessageOptions.DontRequireReceiver );
		if ( blockInput ) {
			inputData.processed = blockInput;
		}
	}
	
	public void InputStationary( UIElementInputData inputData )
	{
		lastUIElementInputData = new UIElementInputData( inputData );
		this.SendMessage( "OnInputStationary", inputData, SendMessageOptions.DontRequireReceiver );
		if ( blockInput ) {
			inputData.processed = blockInput;
		}
	}
	
	public void InputTapped( UIElementInputData inputData )
	{
		lastUIElementInputData = new UIElementInputData( inputData );
		this.SendMessage( "OnInputTapped", inputData, SendMessageOptions.DontRequireReceiver );
		if ( blockInput ) {
			inputData.processed = blockInput;
		}
	}
	
	public void Enable()
	{
		Enable( false );
	}
	
	/// <summary>
	/// Acts only in the Disabled state. The saved layer is restored before the state change, so the
	/// object can be raycast again.
	/// </summary>
	public void Enable( bool instantTransition )
	{
		if ( state != UIElement.UIElementState.Disabled )
		{
			if ( debugState == true )
			{
				Debug.LogWarning("Enabling already enabled UIElement "+this.gameObject.name+".");
			}
			return;
		}
		
		this.gameObject.layer = originalUILayer;
		
		ChangeState( UIElement.UIElementState.Normal, instantTransition );
	}
	
	public void Disable()
	{
		Disable( false );
	}
	/// <summary>
	/// Does not change state itself. The manager drops the element from its active and hover lists
	/// and calls back into Disable(int, bool) with the disabled layer. With no manager instance
	/// nothing happens.
	/// </summary>
	public void Disable( bool instantTransition )
	{
		if ( state == UIElement.UIElementState.Disabled )
		{
			if ( debugState == true )
			{
				Debug.LogWarning("Disabling already disabled UIElement "+this.gameObject.name+".");
			}
			return;
		}
		
		UIElementManager.DisableUIElement( this, instantTransition );
	}
	
	/// <summary>
	/// Saves the current layer, moves to disabledUILayer and sets Disabled, then calls the manager
	/// again. That second DisableUIElement call only clears the lists, because its state check now
	/// sees Disabled and does not call back.
	/// </summary>
	public void Disable( int disabledUILayer, bool instantTransition )
	{
		if ( state == UIElement.UIElementState.Disabled )
		{
			if ( debugState == true )
			{
				Debug.LogWarning("Disabling already disabled UIElement "+this.gameObject.name+".");
			}
			return;
		}
		
		originalUILayer = this.gameObject.layer;
		this.gameObject.layer = disabledUILayer;
		
		ChangeState( UIElement.UIElementState.Disabled, instantTransition );

		UIElementManager.DisableUIElement( this, instantTransition );
	}
	
	/// <summary>
	/// Hands off to the manager, which moves this element off its layer through IgnoreInput(int)
	/// and may offer the same input to what the ray still reaches.
	/// </summary>
	public void IgnoreInput( UIElementInputData input )
	{
		UIElementManager.IgnoreUIElement( this, input );
	}
	
	/// <summary>
	/// Removes the element from raycasts for now without disabling it: the layer is swapped and the
	/// state goes back to Normal, so no Disabled transition plays.
	/// </summary>
	public void IgnoreInput( int disabledUILayer )
	{
		if ( state == UIElement.UIElementState.Disabled )
		{
			if ( debugState == true )
			{
				Debug.LogWarning("Ignoring Input already disabled UIElement "+this.gameObject.name+".");
			}
			return;
		}
		
		if ( debugState == true )
		{
			Debug.LogWarning("Ignoring Input UIElement "+this.gameObject.name+".");
		}
		
		originalUILayer = this.gameObject.layer;
		this.gameObject.layer = disabledUILayer;
		ChangeState( UIElement.UIElementState.Normal );
	}
	
	/// <summary>
	/// Undoes IgnoreInput(int) by restoring the saved layer; the manager calls it when a frame has
	/// no usable input. The state is left unchanged.
	/// </summary>
	public void RecieveInput()
	{
		if ( state == UIElement.UIElementState.Disabled )
		{
			if ( debugState == true )
			{
				Debug.LogWarning("Telling a disabled object to receive input "+this.gameObject.name+".");
			}
			return;
		}
		
		if ( debugState == true )
		{
			Debug.LogWarning("Reveicing Input UIElement "+this.gameObject.name+".");
		}
		
		this.gameObject.layer = originalUILayer;
	}
}
