/*
 * Cycles through an array of ToggleState entries, making one active by moving its object's
 * hierarchy back to its original layer and the others to a deactivated layer. Awake moves every
 * state to the deactivated layer and then restores the current one, and Start gives each state the
 * shared AudioSource. ChangeToggleState, called from OnInputUp, deactivates the current state and
 * activates the next one with events and sounds. QuietlySetToggleState jumps to an index without
 * events or sounds, and OnEnable uses it when resetOnEnable is set.
 */
using UnityEngine;
using System;

// Component that toggles the state of a target game object
// between a number of visual states. Each has its own
// visibiliy and enabled fields along with color.  That way we can easily
// change, say, the text on a button when in the toggle is in a particular state.
public class UIToggle : MonoBehaviour
{
    // debug
    public bool debugEvents = false;

    // sounds
    public AudioSource audioNode;           // just an object to play the sound on, can be null
    public AudioClip onUpSound;

    /// <summary>
    /// When set, every enable jumps quietly to resetState; Unity runs Awake before OnEnable, so the
    /// states are already initialised by then.
    /// </summary>
    public bool resetOnEnable = false;
    public int resetState = 0;

    void Awake()
    {
        foreach (ToggleState state in toggleStates)
        {
            state.Inisitalise();
        }
        // Wraps an out-of-range inspector index: with 3 states, an index of 4 becomes 1.
        currentToggleStateIndex = currentToggleStateIndex % toggleStates.Length;
        toggleStates[currentToggleStateIndex].QuietActivate();
    }

    // Use this for initialization
    void Start()
    {
        // Setup ability to play sounds.
        if (audioNode == null)
        {
            // Falls back to this object's AudioSource and then to GetComponentInParents; a null
            // result just silences onUpSound and the state sounds.
            audioNode = audio; // could be null as well but thats ok..
        }

        if (audioNode == null)
        {
            audioNode = gameObject.GetComponentInParents<AudioSource>();
        }

        foreach (ToggleState state in toggleStates)
        {
            // A state keeps any source it already has, so this fills in only the missing ones.
            state.InisitaliseAudio(audioNode);
        }
    }

    void OnEnable()
    {
        if (resetOnEnable)
        {
            QuietlySetToggleState(resetState);
        }
    }
    private void FireEvent(Invoker unityEvent)
    {
        if (debugEvents)
        {
            Debug.Log(GetType().ToString() + " " + gameObject.name + ": Triggering UnityEvent " + unityEvent.name + ".");
        }

        unityEvent.Fire(debugEvents);
    }
    /// <summary>
    /// Switches toggleStateObject's hierarchy between the layer it had at first and the first layer
    /// set in deactivatedLayerMask, with optional events and an activation sound.
    /// </summary>
    [Serializable]
    public class ToggleState
    {
        public string name = "newState";
        public GameObject toggleStateObject;
        public LayerMask deactivatedLayerMask;
        public AudioClip toggleStateActiveSound;
        private AudioSource audioNode;
        private int deactivatedLayer;
        private int originalLayer;
        public InvokerComponent onActivatedEvent;
        public InvokerComponent onDeactivatedEvent;
        /// <summary>
        /// Makes SetLayerVariables read originalLayer once, before Inisitalise moves the object to
        /// the deactivated layer; reading it later would pick up the deactivated layer instead.
        /// </summary>
        private bool initialisedLayers = false;

        public void Inisitalise()
        {
            SetLayerVariables();
            toggleStateObject.SetLayerRecursively(deactivatedLayer);
        }
        public void InisitaliseAudio(AudioSource audioNode)
        {
            if (this.audioNode == null)
            {
                this.audioNode = audioNode;
            }
        }
        private void SetLayerVariables()
        {
            if (initialisedLayers)
                return;


            initialisedLayers = true;
            // Takes the first index that MaskToIndcies returns, so deactivatedLayerMask needs at
            // least one layer set.
            deactivatedLayer = LayerMaskUtility.MaskToIndcies(deactivatedLayerMask)[0];
            originalLayer = toggleStateObject.layer;
        }
        /// <summary>
        /// The quiet variants change the layer only, with no events or sound, and log an error
        /// instead of touching a missing object.
        /// </summary>
        public void QuietActivate()
        {
            if (!initialisedLayers)
                SetLayerVariables();

            if (toggleStateObject != null)
            {
                toggleStateObject.SetLayerRecursively(originalLayer);
            }
            else
            {
                Debug.LogError("UIToggle.QuietActivate(): toggleStateObject == null gameObject: " + name);
            }
        }
        /// <summary>
        /// Fires onActivatedEvent before restoring the layer, then plays the state's sound if both
        /// the clip and the source exist.
        /// </summary>
        public void Activate()
        {
            if (!initialisedLayers)
                SetLayerVariables();

            if (onActivatedEvent != null)
                onActivatedEvent.Fire();
            toggleStateObject.SetLayerRecursively(originalLayer);
            if (audioNode != null && toggleStateActiveSound != null)
            {
                audioNode.PlayOneShot(toggleStateActiveSound);
            }
        }

        public void QuietDeactivate()
        {
            if (!initialisedLayers)
                SetLayerVariables();

            if (toggleStateObject != null)
            {
                toggleStateObject.SetLayerRecursively(deactivatedLayer);
            }
            else
            {
                Debug.LogError("UIToggle.QuietDeactivate(): toggleStateObject == null gameObject: " + name);
            }
        }

        /// <summary>
        /// Works like Activate, in the opposite direction and without a sound.
        /// </summary>
        public void Deactivate()
        {
            if (!initialisedLayers)
                SetLayerVariables();

            if (onDeactivatedEvent != null)
                onDeactivatedEvent.Fire();
            toggleStateObject.SetLayerRecursively(deactivatedLayer);
        }
    }

    public int CurrentToggleStateIndex { get { return currentToggleStateIndex; } }

    public ToggleState[] toggleStates;		// one target state, and one per toggle state
    public int currentToggleStateIndex;		// cached current toggle state index as index of active layer mask item

    /// <summary>
    /// Advances with wraparound: with 3 states, index 2 deactivates state 2 and activates state 0.
    /// </summary>
    public void ChangeToggleState()
    {
        if (toggleStates == null)
        {
            Debug.LogError(GetType().Name + ".ChangeToggleState(): There are no states defined on GameObject " + gameObject.name + ".");
        }

        toggleStates[currentToggleStateIndex].Deactivate();
        currentToggleStateIndex += 1;
        currentToggleStateIndex = currentToggleStateIndex % toggleStates.Length;
        toggleStates[currentToggleStateIndex].Activate();
    }

    /// <summary>
    /// Each release advances one state and plays onUpSound in addition to any sound of the newly
    /// active state.
    /// </summary>
    public void OnInputUp(InputData inputData)
    {
        ChangeToggleState();

        if (audioNode != null && onUpSound != null)
        {
            audioNode.PlayOneShot(onUpSound);
        }
    }

    /// <summary>
    /// An out-of-range target is rejected with a warning before anything changes; a bad current
    /// index only logs an error, and the target is still activated.
    /// </summary>
    public void QuietlySetToggleState(int stateIndex)
    {
        if (stateIndex < 0 || stateIndex >= toggleStates.Length)
        {
            Debug.LogWarning(gameObject.name + " " + GetType().Name + ".SetToggleState(): state index our of range. stateIndex = " + stateIndex + ".");
            return;
        }
        if (currentToggleStateIndex >= 0 && currentToggleStateIndex < toggleStates.Length
           && toggleStates[currentToggleStateIndex] != null)
        {
            toggleStates[currentToggleStateIndex].QuietDeactivate();
        }
        else
        {
            Debug.LogError("UIToggle.QuietlySetToggleState() default state is null.");
        }

        currentToggleStateIndex = stateIndex;
        toggleStates[currentToggleStateIndex].QuietActivate();
    }

    /// <summary>
    /// Like QuietlySetToggleState but with events and sound; it expects currentToggleStateIndex to
    /// already be in range.
    /// </summary>
    private void SetToggleState(int stateIndex)
    {
        if (stateIndex < 0 || stateIndex >= toggleStates.Length)
        {
            Debug.LogWarning(gameObject.name + " " + GetType().Name + ".SetToggleState(): state index our of range. stateIndex = " + stateIndex + ".");
            return;
        }
        toggleStates[currentToggleStateIndex].Deactivate();
        currentToggleStateIndex = stateIndex;
        toggleStates[currentToggleStateIndex].Activate();
    }
}
