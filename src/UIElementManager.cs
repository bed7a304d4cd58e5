/*
 * Routes screen input to UIElement objects through one scene-wide manager. Each Update reads
 * InputManager.inputData. It first feeds each element in activeElements the input whose id matches
 * the one the element last received. It then raycasts the first unprocessed input from every
 * configured camera to start new presses, and finally raycasts InputManager.HoverData to begin and
 * end hover. activeElements and hoverElements are shared with the static DisableUIElement and
 * IgnoreUIElement, through which elements leave input handling; ignored elements get their layer
 * back once no usable input is present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Input data together with the camera whose ray reached the element and the world point it hit;
/// the parameterless form has no camera and is used when nothing was hit.
/// </summary>
public class UIElementInputData : InputData
{
	public Camera cam;
	public Vector3 worldPoint;
	
	public UIElementInputData( UIElementInputData other ) : base( other )
	{
		cam = other.cam;
		worldPoint = other.worldPoint;
	}
	
	public UIElementInputData( InputData inputData, Camera cam, Vector3 point ) : base( inputData )
	{
		this.cam = cam;
		this.worldPoint = point;
	}
	
	public UIElementInputData() : base()
	{
		this.cam = null;
	}
}

/// <summary>
/// Provides an interface for UIElements.
/// </summary>
public class UIElementManager : MonoBehaviour
{
	/// <summary>
	/// One input camera: a direct reference, or a tag used to look it up after loading, plus the
	/// layers its rays test.
	/// </summary>
	[Serializable]
	public class InputCameraParameters
	{
		public Camera camera;
		public string cameraTag;
		public LayerMask layers;
	}



	[SerializeField] public InputCameraParameters[] inputCameras;
	[SerializeField] public bool multiTouchUI = false;
	/// <summary>
	/// Each mask adds the first layer index of its bits to layerPriority, in array order, and
	/// earlier entries win when hits are sorted.
	/// </summary>
	[SerializeField] public LayerMask[] priorityLayers;
	
	[SerializeField] private static bool debugInstance = false;
	[SerializeField] public bool debugActiveElement = false;
	[SerializeField] public UIMenuManager uiMenuManager;
	[SerializeField] public bool warnOnNonUIHit = true;
	/// <summary>
	/// The first layer index of this mask is the layer that disabled and ignored elements are moved
	/// to.
	/// </summary>
	[SerializeField] public LayerMask disabledUILayer = 0;
	
	/// <summary>
	/// Hover buffer as a fraction of viewport height, within which an element in Hover or Active
	/// keeps counting as hit.
	/// </summary>
	[SerializeField] public float activeElementPhysicsBuffer = 0.1f;
	[SerializeField] private List<int> layerPriority = new List<int>();
	[SerializeField] public bool dontDetectInputOnTransition = true;
	
	/// <summary>
	/// Elements currently pressed. The temp lists are per-frame copies, so the originals can change
	/// while they are iterated.
	/// </summary>
	private List<UIElement> activeElements = new List<UIElement>(4);
	private List<UIElement> tempActiveElements = new List<UIElement>(4);
	private List<UIElement> hoverElements = new List<UIElement>(8);
	/// <summary>
	/// Elements moved off their layer by IgnoreUIElement; they are restored and the list cleared
	/// when a frame has no usable input.
	/// </summary>
	private List<UIElement> ignoreInputElements = new List<UIElement>(8);
	private List<UIElement> tempHoverElements = new List<UIElement>(8);
	
	/// <summary>
	/// Reused buffer for the children of an active element and for Flush.
	/// </summary>
	private List<UIElement> scratchElements = new List<UIElement>(16);
	
	private static UIElementManager uiManagerInstance = null;
	
	/// <summary>
	/// Null until the first manager's Awake has run.
	/// </summary>
	public static UIElementManager GetInstance() {return uiManagerInstance;	}

	/// <summary>
	/// Does nothing without a live manager. Otherwise it removes the element from the active and
	/// hover lists and, if the element is not already Disabled, disables it on the first layer of
	/// disabledUILayer. element.Disable(int, bool) calls back here after setting Disabled, and this
	/// state check ends that round trip. If the mask yields no index, the element keeps its state.
	/// </summary>
	public static void DisableUIElement( UIElement element, bool instantTransition )
	{
		if ( uiManagerInstance == null )
		{
			return;
		}
		
		UIElementManager manager = GetInstance();
		
		if ( manager.activeElements.Contains(element) )
		{
			manager.activeElements.Remove(element);
		}
		
		if ( manager.hoverElements.Contains(element) )
		{
			manager.hoverElements.Remove(element);
		}
		
		if ( element.State != UIElement.UIElementState.Disabled )
		{
			if ( manager.disabledUILayer == 0 )
			{
				Debug.LogWarning("Disabled UI Layer is set to "+LayerMask.LayerToName(manager.disabledUILayer)+". This should probably be a custom layer.");
			}
		
			int[] indicies = LayerMaskUtility.MaskToIndcies( manager.disabledUILayer );
			if ( indicies != null && indicies.Length > 0 )
			{
				element.Disable( indicies[0], instantTransition );
			}
		}
	}
	
	/// <summary>
	/// Takes the element out of input handling without disabling it. For a valid input, activation
	/// is run again with the phase forced to Began, so the same touch is offered to other elements
	/// the ray reaches this frame. The phase is changed on the caller's object.
	/// </summary>
	public static void IgnoreUIElement( UIElement element, UIElementInputData input )
	{
		UIElementManager manager = GetInstance();
		
		if ( manager.activeElements.Contains(element) )
		{
			manager.activeElements.Remove(element);
		}
		
		if ( manager.hoverElements.Contains(element) )
		{
			manager.hoverElements.Remove(element);
		}
		
		if ( manager.ignoreInputElements.Contains(element) == false )
		{
			manager.ignoreInputElements.Add(element);
		}
		
		int[] indicies = LayerMaskUtility.MaskToIndcies( manager.disabledUILayer );
		if ( indicies != null && indicies.Length > 0 )
		{
			element.IgnoreInput( indicies[0] );
		}
		
		if ( input != null && input.valid == true )
		{
			input.phase = TouchPhase.Began;
			manager.ActivateElementCheck( input );
		}
	}
	
	private void Awake()
	{
		// Keeps the first manager; any later one immediately destroys its whole GameObject.
		if ( uiManagerInstance != null && uiManagerInstance != this )
		{
			if ( debugInstance == true )
			{
				Debug.Log("UIManager already exists. Deleting new UIManager and keeping the old one.");
			}
			
			DestroyImmediate(this.gameObject);
			return;
		}
		
		for ( int i=0; i<priorityLayers.Length; i++ )
		{
			LayerMask layer = priorityLayers[i];
			int[] indicies = LayerMaskUtility.MaskToIndcies( layer );
			
			if ( indicies != null && indicies.Length > 0 )
			{
				layerPriority.Add( indicies[0] );
			}
		}
		
		// OnPostLoad is registered with InitialisationController here and unregistered in
		// OnDestroy.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
		
		uiManagerInstance = this;
	}
	
	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	/// <summary>
	/// Keeps an assigned camera whose tag matches. Otherwise, when a tag is set, it takes the
	/// Camera from the object CachedUniqueTagObjectMap returns for that tag, if one is found. With
	/// an empty tag the current camera is kept.
	/// </summary>
	void OnPostLoad()
	{
		for ( int i = 0; i < inputCameras.Length; i++ )
		{
			if ( inputCameras[i].camera != null && inputCameras[i].camera.tag == inputCameras[i].cameraTag )
			{
				continue;
			}

			if ( inputCameras[i].cameraTag != string.Empty )
			{
				GameObject obj = CachedUniqueTagObjectMap.GetObject( inputCameras[i].cameraTag );
				if ( obj != null )
				{
					inputCameras[i].camera = obj.GetComponent<Camera>();
				}
			}
		}
	}
	
	private void GetUIElementChildren( UIElement current, ref List<UIElement> childElements )
	{
		GetUIElementChildren( current.transform, ref childElements );
	}
	
	private void GetUIElementChildren( UIElement current, ref List<UIElement> childElements, bool recursive )
	{
		GetUIElementChildren( current.transform, ref childElements, recursive );
	}
	
	private void GetUIElementChildren( Transform current, ref List<UIElement> childElements )
	{
		GetUIElementChildren( current, ref childElements, true );
	}
	
	/// <summary>
	/// Recursive mode collects every UIElement below current except current itself, which
	/// GetComponentsInChildren also returns. Non-recursive mode collects the nearest UIElements: a
	/// child that has one is added and not searched further, and a child without one is searched
	/// through. Example: from A, with A then B (no element) then C (element) then D (element), only
	/// C is collected.
	/// </summary>
	private void GetUIElementChildren( Transform current, ref List<UIElement> childElements, bool recursive )
	{
		if ( recursive == true )
		{
			childElements.AddRange( current.GetComponentsInChildren<UIElement>() );
			UIElement currentUIElement = current.GetComponent<UIElement>();
			if ( currentUIElement != null )
			{
				childElements.Remove( currentUIElement);
			}
		}
		else
		{
			for ( int i=0; i<current.childCount; i++ )
			{
				Transform child = current.GetChild( i );
				UIElement childUIElement = child.GetComponent<UIElement>();
				if ( childUIElement != null )
				{
					childElements.Add( childUIElement );
				}
				else
				{
					GetUIElementChildren( child, ref childElements, recursive );
				}
			}
		}
	}
	
	/// <summary>
	/// Drives one active element with the input that matches it. When activateChildrenWhileActive
	/// is set, its nearest child elements are offered the input first, so dragging onto one can
	/// press it.
	/// </summary>
	private void ActiveElementUpdate( UIElement activeElement, InputData inputData )
	{
		if ( activeElement.activateChildrenWhileActive == true )
		{
			scratchElements.Clear();
			
			GetUIElementChildren( activeElement, ref scratchElements, false );
			
			scratchElements.Remove( activeElement );
			ActivateElementCheck( scratchElements, inputData );
		}
		
		if ( debugActiveElement == true )
		{
			Debug.Log( "DebugActiveElement: Updating element with input phase "+inputData.phase.ToString() );
		}
		
		UIElementInputData uiInputData = null;
		// An element in Hover or Active gets the buffer, so a press survives small drift off the
		// collider; otherwise the cast has zero radius. hit is also cleared when earlier handling
		// already marked the input processed.
		float activeRadius = activeElementPhysicsBuffer;
		if ( activeElement.State != UIElement.UIElementState.Hover && activeElement.State != UIElement.UIElementState.Active )
		{
			activeRadius = 0;
		}
		bool hit = CheckElementWithInput( activeElement, inputData, activeRadius, out uiInputData );
		hit = hit && !inputData.processed;
		
		switch ( inputData.phase )
		{
		case TouchPhase.Began:
			activeElement.InputDown( uiInputData );
			break;
		case TouchPhase.Moved:
			// Dragging back onto the element starts hover and a press again. Dragging off cancels
			// it and ends hover. It leaves activeElements here only if the input is already
			// processed; otherwise it stays active in the Normal state and can be entered again.
			if ( (activeElement.State != UIElement.UIElementState.Hover && activeElement.State != UIElement.UIElementState.Active) && hit == true )
			{
				activeElement.InputHoverBegin( uiInputData );
				activeElement.InputDown( uiInputData );
			}
			else if ( activeElement.State == UIElement.UIElementState.Hover || activeElement.State == UIElement.UIElementState.Active )
			{
				if ( hit == false )
				{
					activeElement.InputCancel( uiInputData );
					activeElement.InputHoverEnd( uiInputData );
					if ( inputData.processed == true )
					{
						activeElements.Remove(activeElement);
					}
				}
			}
			
			// InputMoved is sent whether or not the element was hit.
			activeElement.InputMoved( uiInputData );
			break;
		case TouchPhase.Stationary:
			activeElement.InputStationary( uiInputData );
			break;
		case TouchPhase.Ended:
			// A release over the element counts as an up, and also as a tap when the input is
			// flagged as one; a release elsewhere is a cancel. Either way the element stops being
			// active.
			if ( hit == true )
			{
				activeElement.InputUp( uiInputData );
				activeElements.Remove( activeElement );
				
				if ( inputData.wasTap == true )
				{
					activeElement.InputTapped( uiInputData );
				}
			}
			else
			{
				activeElement.InputCancel( uiInputData );
				
				activeElements.Remove( activeElement );
			}
			
			if ( debugActiveElement == true )
			{
				Debug.Log( "DebugActiveElement: Deactivating element "+activeElement.name);
			}
			break;
		}
		
		// Handlers mark the UIElementInputData they receive, so the flag is copied back to the
		// shared InputData for later elements and inputs.
		if ( uiInputData.processed == true )
		{
			inputData.processed = true;
		}
	}
	
	/// <summary>
	/// Walks every ancestor transform and starts hover, with the child as argument, on each
	/// ancestor UIElement not already hovered.
	/// </summary>
	private void HoverParentUIElements( UIElement element )
	{
		Transform parent = element.gameObject.transform.parent;
		while ( parent != null )
		{
			UIElement parentUIElement = parent.gameObject.GetComponent<UIElement>();
			if ( parentUIElement != null )
			{
				if ( hoverElements.Contains( parentUIElement ) == true )
				{
					parent = parent.transform.parent;
					continue;
				}
				else
				{
					parentUIElement.InputHoverBegin( element );
					
					hoverElements.Add( parentUIElement );
				}
			}
			
			parent = parent.transform.parent;
		}
	}
	
	/// <summary>
	/// Used for the children of an active element. For each camera only the nearest hit is checked,
	/// and it is pressed only if it is in elements, not already active and not Disabled; it enters
	/// hover first if needed.
	/// </summary>
	private void ActivateElementCheck( List<UIElement> elements, InputData inputData )
	{
		for ( int i=0; i<inputCameras.Length; i++ )
		{
			Camera cam = inputCameras[i].camera;
			
			if ( cam == null )
			{
				continue;
			}
			
			Ray mouseRay = cam.ScreenPointToRay( inputData.position );
			
			RaycastHit hit;
			bool raycast = Physics.Raycast (mouseRay, out hit, Mathf.Infinity, inputCameras[i].layers.value );
			if ( !raycast )
			{
				continue;
			}
			
			UIElementInputData uiData = new UIElementInputData( inputData, cam, hit.point );
			
			UIElement element = hit.collider.gameObject.GetComponent<UIElement>();
			if ( element == null)
			{
				if ( warnOnNonUIHit == true )
				{
					Debug.LogWarning( hit.collider.gameObject.name+" has no UIElement. Consider optimising the UI layer masks.");
				}
				
				continue;
			}
			
			if ( activeElements.Contains( element ) == true )
			{
				continue;
			}
			
			if ( element.State == UIElement.UIElementState.Disabled )
			{
				continue;
			}
			
			if ( elements.Contains( element ) == true )
			{
				if ( hoverElements.Contains( element ) == false )
				{
					element.InputHoverBegin( uiData );
					hoverElements.Add( element );
				}
				
				if ( debugActiveElement == true )
				{
					Debug.Log( "DebugActiveElement: Activating element "+element.name);
				}
				
				element.InputDown( uiData );
				activeElements.Add( element );
			}
		}
	}
	
	/// <summary>
	/// Tests whether the input still reaches element, using a sphere cast. The viewport radius r
	/// becomes world units at the element's ActivationDistance, as the distance between viewport
	/// points (0, r) and (0, 0) at that depth, so 0.1 is a tenth of the viewport height there, and
	/// r = 0 gives a zero radius. The first camera whose cast touches the element supplies the
	/// data; with no hit the data is a blank UIElementInputData, never null.
	/// </summary>
	private bool CheckElementWithInput( UIElement element, InputData inputData, float inputRadius, out UIElementInputData uiInputData )
	{
		for ( int i=0; i<inputCameras.Length; i++ )
		{
			Camera cam = inputCameras[i].camera;
			
			if ( cam == null )
			{
				continue;
			}
			
			Ray mouseRay = cam.ScreenPointToRay( inputData.position );
			
			float boxPointDist = element.ActivationDistance;
			Vector3 boxPointA = cam.ViewportToWorldPoint(new Vector3(0,inputRadius,boxPointDist));
			Vector3 boxPointB = cam.ViewportToWorldPoint(new Vector3(0,0,boxPointDist));
			float castRadius = Vector3.Distance(boxPointA, boxPointB);
			
			RaycastHit[] hits = Physics.SphereCastAll( mouseRay, castRadius, Mathf.Infinity, inputCameras[i].layers.value );
			
			foreach( RaycastHit h in hits )
			{
				UIElement hitElement = h.collider.gameObject.GetComponent<UIElement>();
				if ( hitElement != null &&  hitElement == element )
				{
					uiInputData = new UIElementInputData( inputData, cam, h.point );
					
					return true;
				}
			}
		}
		
		uiInputData = new UIElementInputData();
		return false;
	}
	
	/// <summary>
	/// Sort order for hits: a layer listed in layerPriority comes before an unlisted one and a
	/// lower index before a higher one, and equal indices, including two unlisted layers, tie.
	/// Example with layerPriority [8, 5]: layer 5 against unlisted layer 3 gives indices 1 and -1
	/// and returns -1; layer 8 against layer 5 gives 0 and 1 and also returns -1.
	/// </summary>
	private int CompareLayerPriority( RaycastHit hit1, RaycastHit hit2 )
	{
		int layer1 = hit1.collider.gameObject.layer;
		int layer2 = hit2.collider.gameObject.layer;
		
		int index1 = layerPriority.IndexOf( layer1 );
		int index2 = layerPriority.IndexOf( layer2 );
		
		if ( index1 == index2 )
		{
			return 0;
		}
		
		if ( index2 < 0 )
		{
			return -1;
		}
		
		if ( index1 < 0 )
		{
			return 1;
		}
		
		if ( index1 < index2 )
		{
			return -1;
		}
		
		return 1;
	}
	
	/// <summary>
	/// Starts new presses. Each camera's hits are sorted by layer priority, then nearest first, and
	/// walked in that order, and only the Began phase acts. If a handler marks the input processed,
	/// the search stops for all cameras; otherwise deeper hits and other cameras can be pressed by
	/// the same input.
	/// </summary>
	private void ActivateElementCheck( InputData inputData )
	{
		for ( int i=0; i<inputCameras.Length; i++ )
		{
			Camera cam = inputCameras[i].camera;
			
			if ( cam == null )
			{
				continue;
			}
			
			Ray mouseRay = cam.ScreenPointToRay( inputData.position );

			RaycastHit[] hits = Physics.RaycastAll (mouseRay, Mathf.Infinity, inputCameras[i].layers.value );
			if ( hits == null || hits.Length == 0)
			{
				continue;
			}
			
			System.Array.Sort(hits,
				delegate( RaycastHit hit1, RaycastHit hit2 )
				{
					int result_01 = CompareLayerPriority( hit1, hit2 );
					if ( result_01 != 0 )
					{
						return result_01;
					}
					
					return hit1.distance.CompareTo(hit2.distance);
				}
			);
			
			for ( int j=0; j<hits.Length; j++ )
			{
				RaycastHit hit = hits[j];
				
				UIElementInputData uiData = new UIElementInputData( inputData, cam, hit.point );
			
				UIElement element = hit.collider.gameObject.GetComponent<UIElement>();
				if ( element == null)
				{
					if ( warnOnNonUIHit == true )
					{
						Debug.LogWarning( hit.collider.gameObject.name+" has no UIElement. Consider optimising the UI layer masks.");
					}
					
					continue;
				}
				
				if ( activeElements.Contains( element ) == true )
				{
					continue;
				}
				
				if ( debugActiveElement == true )
				{
					Debug.Log( "DebugActiveElement: Activating element "+element.name);
				}
				
				if ( element.State == UIElement.UIElementState.Disabled )
				{
					continue;
				}
				
				TouchPhase phase = inputData.phase;
				switch ( phase )
				{
				case TouchPhase.Began:
					if ( hoverElements.Contains( element ) == false )
					{
						hoverElements.Add( element );
					}
					activeElements.Add( element );
					element.InputDown( uiData );
					
					// Stored for CheckElementWithInput, which sizes its cast at this depth.
					element.ActivationDistance = Vector3.Distance( element.transform.position, cam.transform.position );
					if ( uiData.processed == true )
					{
						inputData.processed = true;
						return;
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// tempHoverElements starts as every hovered element and ends up holding the ones to drop. A
	/// hit that is already hovered is kept, and a new hit begins hover, together with its
	/// ancestors, only while nothing is active. Active elements are always kept. With invalid
	/// hoverData no rays are cast, so every non-active element loses hover.
	/// </summary>
	private void HoverElementsUpdate( InputData hoverData )
	{
		tempHoverElements.Clear();
		tempHoverElements.AddRange( hoverElements );
		
		if ( hoverData.valid == true )
		{
			for ( int i=0; i<inputCameras.Length; i++ )
			{
				 Camera cam = inputCameras[i].camera;
				
				if ( cam == null )
				{
					continue;
				}
				
				Ray mouseRay = cam.ScreenPointToRay( hoverData.position );
				
				RaycastHit[] hits = Physics.RaycastAll( mouseRay, Mathf.Infinity, inputCameras[i].layers.value );
				foreach( RaycastHit hoverHit in hits )
				{
					UIElementInputData uiData = new UIElementInputData( hoverData, cam, hoverHit.point );
					
					UIElement element = hoverHit.collider.gameObject.GetComponent<UIElement>();
					if ( element != null )
					{
						if ( hoverElements.Contains( element ) )
						{
							tempHoverElements.Remove( element );
						}
						else if ( activeElements.Count == 0 )
						{
							element.InputHoverBegin( uiData );
							hoverElements.Add( element );
							HoverParentUIElements( element );
						}
						continue;
					}
					else
					{
						if ( warnOnNonUIHit == true )
						{
							Debug.LogWarning( hoverHit.collider.gameObject.name+" has no UIElement. Consider optimising the UI layer masks.");
						}
					}
				}
			}
		}
		
		for ( int i=0; i<hoverElements.Count; i++ )
		{
			UIElement element = hoverElements[i];
			
			if ( activeElements.Contains( element ) == true )
			{
				tempHoverElements.Remove( element );
			}
		}
		
		for ( int i=0; i<tempHoverElements.Count; i++ )
		{
			UIElement element = tempHoverElements[i];
			
			hoverElements.Remove( element );
			if ( activeElements.Contains( element ) == false )
			{
				element.InputHoverEnd( null );
			}
		}
	}
	
	private void Disable()
	{
		enabled = false;
	}
	
	private void Enable()
	{
		enabled = true;
	}
	
	private void Update()
	{
		if ( uiMenuManager != null && uiMenuManager.DontDetectInputBecauseOfTransition == true )
		{
			return;
		}
		
		List<InputData> datas = InputManager.inputData;
		// With multiTouchUI off, a frame is handled only when exactly one input exists; two or
		// more inputs take the else branch, the same as none.
		if ( datas.Count > 0 && ( (multiTouchUI == false && datas.Count == 1) || multiTouchUI ) )
		{
			if ( activeElements.Count > 0 )
			{
				// A copy is walked because ActiveElementUpdate and the checks below remove entries
				// from activeElements.
				tempActiveElements.Clear();
				tempActiveElements.AddRange( activeElements );
				
				for ( int i=0; i<tempActiveElements.Count; i++ )
				{
					UIElement activeElement = tempActiveElements[i];
					
					// Destroyed elements compare equal to null in Unity and are dropped here.
					if ( activeElement == null )
					{
						activeElements.Remove( activeElement );
						continue;
					}
					
					if ( activeElement.gameObject.activeInHierarchy == false )
					{
						activeElements.Remove( activeElement );
						continue;
					}
					
					for ( int j=0; j<datas.Count; j++ )
					{
						InputData inputData = datas[j];
						
						if ( activeElement.LastUIElementInputData.id == inputData.id )
						{
							ActiveElementUpdate( activeElement, inputData );
						}
					}
				}
			}
			
			// Only the first unprocessed input can start a new press each frame.
			for ( int i=0; i<datas.Count; i++)
			{
				InputData inputData = datas[i];
				
				if ( inputData.processed == true )
				{
					continue;
				}
				
				ActivateElementCheck( inputData );
				break;
			}
		}
		else
		{
			// With no usable input, ignored elements get their layer back and the list is emptied.
			for ( int i=0; i<ignoreInputElements.Count; i++ )
			{
				UIElement element = ignoreInputElements[i];
				
				element.RecieveInput();
			}
			
			ignoreInputElements.Clear();
		}
		
		// Hover is updated in every frame that is not skipped for a menu transition.
		InputData hoverData = InputManager.HoverData;
		HoverElementsUpdate( hoverData );
	}
	
	/// <summary>
	/// Cancels every active element with blank input, empties the active list and flushes
	/// InputManager; hover state is left unchanged.
	/// </summary>
	public void Flush()
	{
		scratchElements.Clear();
		scratchElements.AddRange( activeElements );
		
		for ( int i=0; i<scratchElements.Count; i++ )
		{
			if ( scratchElements[i] != null )
			{
				scratchElements[i].InputCancel( new UIElementInputData() );
				activeElements.Remove( scratchElements[i] );
			}
		}
		
		InputManager.GetInstance().Flush();
	}
}
