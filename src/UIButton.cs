/*
 * Turns pointer messages and keyboard or axis input into Invoker events, with optional one-shot
 * sounds. Each public OnInput method returns early while the component is disabled, fires its
 * Invoker through FireEvent and, for down, up, tap and the input-data hover begin, plays the
 * matching clip. Update sends key and axis presses through the private down and up helpers unless
 * the menu manager reports a transition. The Invokers are initialised in OnPostLoad, which Start
 * registers with InitialisationController and OnDestroy unregisters.
 */
using UnityEngine;

// This component will convert input events to a set of exposed c# unity
// events for the user to bind.
// It also plays sounds on input events.
public class UIButton : MonoBehaviour
{
    // Debug
    public bool debugEvents = false;
    /// <summary>
    /// When set, a drag that ends up farther than the threshold from the down position makes the
    /// UIElement ignore the rest of that input.
    /// </summary>
    public bool ignoreInputOnMove;
    public float ignoreInputOnMoveMovementThreshold = 10.0f;
    //Access points to move focus or trigger via keyboard key or axes
    public bool enableKeyCode = false;
    /// <summary>
    /// Read only when enableKeyCode is set; pressing and releasing this key fires the down and up
    /// events and sounds.
    /// </summary>
    public KeyCode keyCode = KeyCode.Return;
    public bool enableKeyAxes = false;
    /// <summary>
    /// Name of the input axis polled when enableKeyAxes is set; any value above zero counts as
    /// pressed.
    /// </summary>
    public string accessName = string.Empty;
    /// <summary>
    /// Cached in Start so Update can skip key and axis input during a menu transition; when null,
    /// nothing is skipped.
    /// </summary>
    private UIMenuManager uiMenuManager;
    /// <summary>
    /// Holds whether the axis counted as pressed last frame, so each press fires down once and each
    /// release fires up once.
    /// </summary>
    private bool accessWasOn = false;
    
    // Fireable Events These are public so Unity can see them
    [HideInInspector]
    public Invoker onTappedEvent = new Invoker("On Tapped Event", true);
    [HideInInspector]
    public Invoker onDownEvent = new Invoker("On Down Event", true);
    [HideInInspector]
    public Invoker onUpEvent = new Invoker("On Up Event", true);
    [HideInInspector]
    public Invoker onCanceledEvent = new Invoker("On Canceled Event", true);
    [HideInInspector]
    public Invoker onStationaryEvent = new Invoker("On Stationary Event", true);
    [HideInInspector]
    public Invoker onMovedEvent = new Invoker("On Moved Event", true);
    [HideInInspector]
    public Invoker onHoverBeginEvent = new Invoker("On Hover Begin Event", true);
    [HideInInspector]
    public Invoker onHoverEndEvent = new Invoker("On Hover End Event", true);
    [HideInInspector]
    public Invoker onHoverEvent = new Invoker("On Hover Event", true);
    
    // Audio
    public AudioSource audioNode;           // just an object to play the sound on, can be null
    /// <summary>
    /// PlayOneShot runs only when both the clip and audioNode are non-null, so a clip left empty
    /// plays nothing for that event.
    /// </summary>
    public AudioClip		onDownSound;
    public AudioClip		onUpSound;
    public AudioClip		onTappedSound;
    public AudioClip		onHoverSound;
    
    
    // Component this component relates to.
    private UIElement uiElement;
    
    void Start()
    {
        // Falls back from the assigned source to this object's own AudioSource and then to
        // GetComponentInParents; if all of these are null, every sound is skipped.
        if (audioNode == null)
            audioNode = audio; // could be null as well but thats ok..

        if (audioNode == null)
        {
            audioNode = gameObject.GetComponentInParents<AudioSource>();
        }
        
        // Register self with UIElement.
        uiElement = GetComponent<UIElement>();

        // Paired with the unregister call in OnDestroy.
        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);

        uiMenuManager = UIMenuManager.GetInstance();
    }
    
    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }

    public void OnPostLoad()
    {
        // Generate invokers. This has to be done at postload as it is after MetaData is parsed.
        onTappedEvent.InitialiseInvokers();
        onDownEvent.InitialiseInvokers();
        onUpEvent.InitialiseInvokers();
        onStationaryEvent.InitialiseInvokers();
        onMovedEvent.InitialiseInvokers();
        onHoverBeginEvent.InitialiseInvokers();
        onHoverEndEvent.InitialiseInvokers();
        onHoverEvent.InitialiseInvokers();
    }
    
    /// <summary>
    /// When debugEvents is on, logs the Invoker's name first and passes the same flag on to Fire.
    /// </summary>
    private void FireEvent(Invoker unityEvent)
    {
        if (debugEvents)
        {
            Debug.Log(GetType().ToString() + " " + gameObject.name + ": Triggering UnityEvent " + unityEvent.name + ".");
        }
        
        unityEvent.Fire(debugEvents);
    }

    /// <summary>
    /// Key and axis versions of the down and up handlers: they take no input data and skip the
    /// enabled check, because Unity calls Update only while the component is enabled.
    /// </summary>
    private void OnInputDownInternal()
    {
        FireEvent(onDownEvent);
        
        if (audioNode != null && onDownSound != null)
        {
            audioNode.PlayOneShot(onDownSound);
        }
    }

    private void OnInputUpInternal()
    {
        FireEvent(onUpEvent);
        
        if (audioNode != null && onUpSound != null)
        {
            audioNode.PlayOneShot(onUpSound);
        }
    }

    // input events
    public void OnInputDown(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        // Saved so OnInputMoved can measure how far the input has drifted for ignoreInputOnMove.
        firstTouchPosition = inputData.position;

		FireEvent(onDownEvent);
        
        if (audioNode != null && onDownSound != null)
        {
            audioNode.PlayOneShot(onDownSound);
        }
    }
    
    public void OnInputCanceled(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        FireEvent(onCanceledEvent);
    }
    
    public void OnInputUp(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

		FireEvent(onUpEvent);
        
        if (audioNode != null && onUpSound != null)
        {
            audioNode.PlayOneShot(onUpSound);
        }
    }
    
    public void OnInputHoverBegin(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }
        
        FireEvent(onHoverBeginEvent);
        
        if (audioNode != null && onHoverSound != null)
        {
            audioNode.PlayOneShot(onHoverSound);
        }
    }
    
    /// <summary>
    /// This overload takes a child UIElement and fires the same hover-begin event, but plays no
    /// hover sound.
    /// </summary>
    public void OnInputHoverBegin(UIElement childElement)
    {
        if (!enabled)
        {
            return;
        }

        FireEvent(onHoverBeginEvent);
    }
    
    public void OnInputHoverEnd()
    {
        if (!enabled)
        {
            return;
        }

        FireEvent(onHoverEndEvent);
    }
    
    public void OnInputMoved(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        FireEvent(onMovedEvent);

        // Example with the default threshold of 10: down at (100,100) and a move to (106,108) is
        // exactly 10 away, which is not greater, so the input is kept; at (107,108) it is about
        // 10.6 and the UIElement ignores it. The moved event has fired by then in both cases.
        if (ignoreInputOnMove)
        {
            float distance = Vector3.Distance(firstTouchPosition, inputData.position);
            if (distance > ignoreInputOnMoveMovementThreshold)
            {
                uiElement.IgnoreInput(inputData);
            }
        }
    }
    /// <summary>
    /// Starts at zero, so a move that arrives without an earlier down is measured from the origin.
    /// </summary>
    Vector3 firstTouchPosition = Vector3.zero;
    
    public void OnInputStationary(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        FireEvent(onStationaryEvent);
    }
    
    public void OnInputTapped(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        FireEvent(onTappedEvent);

        if (audioNode != null && onTappedSound != null)
        {
            audioNode.PlayOneShot(onTappedSound);
        }
    }
    public void Update()
    {
        // Only key and axis input is dropped during a menu transition; the pointer handlers above
        // do not check this.
        if (uiMenuManager != null && uiMenuManager.DontDetectInputBecauseOfTransition)
        {
            return;
        }

        if (enableKeyCode)
        {
            if(Input.GetKeyDown(keyCode))
            {
                OnInputDownInternal();
            }
            if(Input.GetKeyUp(keyCode))
            {
                OnInputUpInternal();
            }
        }
        if(enableKeyAxes)
        {
            // Edge detection: for axis values 0, 0.5, 0.7, 0 on successive frames, down fires on
            // the first frame above zero, nothing fires on the second, and up fires when the value
            // drops back to zero or below.
            if(!accessWasOn && Input.GetAxis(accessName) > 0)
            {
                accessWasOn = true;
                OnInputDownInternal();
            }
            
            if(accessWasOn &&!(Input.GetAxis(accessName) > 0))
            {
                accessWasOn = false;
                OnInputUpInternal();
            }
        }
    }
}
