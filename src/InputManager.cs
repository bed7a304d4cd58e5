using UnityEngine;
using System.Collections.Generic;

/** Manages the input.
 */
//==============================================================================
public class InputManager : MonoBehaviour
{
    //==========================================================================
    //==========================================================================
    #region Public Enumerations

    //==============================================
    /// <summary>
    /// Which input type is the game currently using?
    /// </summary>
    public enum InputType
    {
        MouseInput,
        TouchInput
    } // End: InputType.

    #endregion Public Enumerations.
    //==========================================================================
    //==========================================================================
    #region Public Inspector Values

    //==============================================
    /// <summary>
    /// Which input type is the game currently using?
    /// </summary>
    public InputType inputType;

    //==============================================
    public static InputType CurrentInputType
    {
        get
        {
            return GetInstance().inputType;
        } // End get.
    } // End: CurrentInputType.

    //==============================================
    public int movedThreshold;

    //==============================================
    public bool debugInput;

    #endregion Public Inspector Values.
    //==========================================================================
    //==========================================================================
    #region Public Properties.

    //==============================================
    /// <summary>
    /// Gets the input manager instance.
    /// </summary>
    /// <returns>The input manager instance.</returns>
    public static InputManager GetInstance()
    {
        return inputManagerInstance;
    } // End: GetInstance().

    //==============================================
    public static List<InputData> inputData
    {
        get
        {
            return GetInstance().inputDataList;
        } // End get.
    } // End: inputData.

    //==============================================
    public static InputData HoverData
    {
        get
        {
            return GetInstance().hoverData;
        } // End get.
    } // End: HoverData.

    #endregion Public Properties
    //==========================================================================
    //==========================================================================
    #region Public Methods

    //==============================================
    public void Flush()
    {
        oldInputDataList.Clear();
        inputDataList.Clear();
    } // End: Flush().

    #endregion Public Methods.
    //==========================================================================
    //==========================================================================
    #region Debugging.

    //==============================================
    private static bool debugInstance = false;

    #endregion Debugging.
    //==========================================================================

    //==============================================
    void Start()
    {
        lastFakeMouseTouch = new InputData();

        if (inputManagerInstance != null)
        {
            if (inputManagerInstance != this)
            {
                if (debugInstance)
                {
                    Debug.Log("UIManager already exists. Deleting new UIManager" +
                              " and keeping the old one.");
                }

                Destroy(gameObject);
            }

            return;
        }

        inputManagerInstance = this;
        hoverData = new InputData();

        for (int i = 0; i < inputDataPoolCapacity; i++)
        {
            inputDataPool.Add(new InputData());
        } // End: For each open position in the pool.
    } // End: Start().

    //==============================================
    void Update()
    {
        switch (inputType)
        {
            case InputType.MouseInput:
                {
                    HoverDataUpdate();
                    TouchUpdate();

                    break;
                } // End: case MouseInput.

            case InputType.TouchInput:
                {
                    TouchUpdate();

                    break;
                } // End: case TouchInput.
        } // End: switch (inputType).
    } // End: Update().

    //==============================================
    void HoverDataUpdate()
    {
        InputData newHoverData = GetNewInputData();

        newHoverData.position = Input.mousePosition;
        newHoverData.deltaTime = Time.deltaTime;
        newHoverData.totalTime = Time.deltaTime;
        newHoverData.phaseTime = Time.deltaTime;

        if (hoverData != null)
        {
            newHoverData.deltaPosition = newHoverData.position - 
                                         hoverData.position;
        }
        else
        {
            newHoverData.deltaPosition = Vector3.zero;
        } // End: if (hoverData != null).

        newHoverData.phase = TouchPhase.Ended;
        newHoverData.id = 0;
        newHoverData.type = InputData.InputDataType.Mouse;
        newHoverData.frameCount = 0;
        newHoverData.tapCount = 0;
        newHoverData.valid = (inputType == InputType.MouseInput);

        if (hoverData != null)
        {
            hoverData.valid = false;
            inputDataPool.Add(hoverData);
        }
        hoverData = newHoverData;
    } // End HoverDataUpdate().

    //==============================================
    InputData PopInputData()
    {
        InputData inputData;

        if (inputDataPool.Count > 0)
        {
            inputData = inputDataPool[0];
            inputDataPool.RemoveAt(0);
        }
        else
        {
            inputData = new InputData();
        } // End: if (inputDataPool.Count > 0).

        return inputData;
    } // End: PopInputData().

    //==============================================
    InputData GetNewInputData()
    {
        InputData newInputData = PopInputData();
        newInputData.Initialise();

        return newInputData;
    } // End GetNewInputData().

    //==============================================
    InputData GetNewInputData(Touch touch)
    {
        InputData newInputData = PopInputData();
        newInputData.Initialise(touch);

        return newInputData;
    } // End GetNewInputData().

    //==============================================
    InputData GetNewInputData(InputData inputData)
    {
        InputData newInputData = PopInputData();
        newInputData.Initialise(inputData);

        return newInputData;
    } // End GetNewInputData().

    //==============================================
    void TouchUpdate()
    {
        lastTapTimer -= Time.deltaTime;

        if (lastTapTimer < 0.0f)
        {
            lastTapCount = 1;
        } // End: if (lastTapTimer < 0.0f).

        // Cache the previous list of touches.
        inputDataPool.AddRange(oldInputDataList);
        oldInputDataList.Clear();
        oldInputDataList.AddRange(inputDataList);
        inputDataList.Clear();

        // We process Mouse input FIRST so that the mouse takes priority
        // over touch inputs during ties.

        InputData mouseData = GetNewInputData();

        // Use fake touch for simulations with the mouse (debug).
        if ((Input.GetAxisRaw(fakeTouchAxis) > 0.1f) && (Input.touchCount <= 0))
        {
            if (debugInput)
            {
                Debug.Log("DebugInput: frame: " + Time.frameCount.ToString() +
                          " Processing mouse input.");
            } // End: if (debugInput).

            mouseData.position = Input.mousePosition;
            mouseData.startPosition = Input.mousePosition;
            mouseData.deltaTime = Time.deltaTime;
            mouseData.totalTime = Time.deltaTime;
            mouseData.phaseTime = Time.deltaTime;
            mouseData.deltaPosition = Vector3.zero;
            mouseData.phase = TouchPhase.Began;
            mouseData.id = 0;
            mouseData.type = InputData.InputDataType.FakeMouseTouch;
            mouseData.frameCount = 1;
            mouseData.tapCount = lastTapCount;
            mouseData.valid = true;

            if ((lastFakeMouseTouch != null) && lastFakeMouseTouch.valid)
            {
                mouseData.deltaPosition = mouseData.position -
                                          lastFakeMouseTouch.position;
                mouseData.startPosition = lastFakeMouseTouch.startPosition;
                mouseData.totalDeltaPosition = mouseData.position -
                                               mouseData.startPosition;
                mouseData.deltaTime = Time.deltaTime;
                mouseData.totalTime = lastFakeMouseTouch.totalTime +
                                      Time.deltaTime;

                if (mouseData.deltaPosition.magnitude > movedThreshold)
                {
                    mouseData.phase = TouchPhase.Moved;
                }
                else
                {
                    mouseData.phase = TouchPhase.Stationary;
                } // End: if (deltaPosition.magnitude > movedThreshold).

                if (mouseData.phase == lastFakeMouseTouch.phase)
                {
                    mouseData.phaseTime = lastFakeMouseTouch.phaseTime +
                                            Time.deltaTime;
                }
                else
                {
                    mouseData.phaseTime = Time.deltaTime;
                }

                mouseData.frameCount = lastFakeMouseTouch.frameCount + 1;
            } // End: if ((lastFakeMouseTouch != null) && ...
        }
        else if (!mouseData.valid && (lastFakeMouseTouch != null) &&
                 lastFakeMouseTouch.valid &&
                 (lastFakeMouseTouch.phase != TouchPhase.Ended) &&
                 (lastFakeMouseTouch.phase != TouchPhase.Canceled))
        { // End: if ((Input.GetAxisRaw(fakeTouchAxis) > 0.1f) && ...
            mouseData.Initialise(lastFakeMouseTouch);
            mouseData.processed = false;

            // We missed one final touch that's being cast as mouse.
            mouseData.phase = TouchPhase.Ended;

            if (mouseData.totalTime < tapTime)
            {
                mouseData.wasTap = true;
                lastTapCount = mouseData.tapCount + 1;
                lastTapTimer = multiTapTimeout;
            } // End: if (mouseData.totalTime < tapTime).
        } // End: else if (!mouseData.valid && (lastFakeMouseTouch != null) &&.

        lastFakeMouseTouch = mouseData;

        if (Input.touchCount > 0)
        {
            // Process touch input.
            Touch[] touches = Input.touches;

            for (int i = 0; i < touches.Length; i++)
            {
                Touch touch = touches[i];
                InputData processedTouch = GetNewInputData(touch);

                bool foundLast = false;
                TouchPhase lastPhase = TouchPhase.Canceled;
                float lastTouchPhaseTime = 0.0f;

                // Check if we saw this touch last frame.
                for (int j = 0; j < oldInputDataList.Count; j++)
                {
                    InputData lastTouch = oldInputDataList[j];

                    if (lastTouch.id == processedTouch.id)
                    {
                        if ((lastTouch.phase != TouchPhase.Ended) &&
                            (lastTouch.phase != TouchPhase.Canceled))
                        {
                            processedTouch.totalTime = lastTouch.totalTime +
                                                       processedTouch.deltaTime;
                        } // End: if (lastPhase != TouchPhase.Ended).

                        foundLast = true;
                        lastPhase = lastTouch.phase;
                        lastTouchPhaseTime = lastTouch.phaseTime;

                        processedTouch.startPosition = lastTouch.startPosition;
                        processedTouch.totalDeltaPosition =
                            processedTouch.position -
                            processedTouch.startPosition;
                        processedTouch.deltaPosition = 
                            processedTouch.position - lastTouch.position;

                        break;
                    } // End: if (lastTouch.id == processedTouch.id).
                } // End: For each old InputData.

                // Calculate tap data.
                if ((processedTouch.phase == TouchPhase.Ended) &&
                    (processedTouch.tapCount > 0))
                {
                    // Only a tap if it's short. We have two levels of scaling
                    // designed to solve issues we had with android. First, we
                    // were sometimes assigning tapCounts on ended phases where
                    // there were no began phases which leads to deltaTime ==
                    // totalTime == phaseTime which we detect as total time ==
                    // delta time. Then there were times we weren't getting any
                    // extremely small phase times, which is normal, so accept
                    // any tap count with an ended phase.
                    if (overrideSingleTapTimeout && 
                        (processedTouch.totalTime < tapTime))
                    {
                        processedTouch.wasTap = true;
                    }
                    else if (!overrideSingleTapTimeout)
                    {
                        processedTouch.wasTap = true;
                    } // End: if (overrideSingleTapTimeout || ...
                } // End: if ((processedTouch.phase == TouchPhase.Ended) && ...

                // Calculate dynamic override phases.
                if (overrideMovedThreshold)
                {
                    if ((processedTouch.phase == TouchPhase.Moved) &&
                        (processedTouch.deltaPosition.sqrMagnitude <
                         (movedThreshold * movedThreshold)))
                    {
                        processedTouch.phase = TouchPhase.Stationary;
                    }
                    else if ((processedTouch.phase == TouchPhase.Stationary) &&
                             (processedTouch.deltaPosition.sqrMagnitude > 
                              (movedThreshold * movedThreshold)))
                    {
                        processedTouch.phase = TouchPhase.Moved;
                    } // End: if (touch.deltaPosition.magnitude >= da movedThreshold).
                } // End: if (overrideMovedThreshold).

                if (foundLast && (processedTouch.phase == lastPhase))
                {
                    processedTouch.phaseTime = lastTouchPhaseTime +
                                               processedTouch.deltaTime;
                }
                else
                {
                    processedTouch.phaseTime = processedTouch.deltaTime;
                }

                inputDataList.Add(processedTouch);

                if (debugInput)
                {
                    Debug.Log("DebugTouch: frame: " + Time.frameCount.ToString() +
                              " touches.Length: " + touches.Length.ToString());
                    Debug.Log("Id: " + touch.fingerId);
                    Debug.Log("Phase: " + touch.phase);
                } // End: if (debugInput).
            } // End: For each touch.
        } // End: if (Input.touchCount > 0).

        if (mouseData.valid)
        {
            if (debugInput)
            {
                Debug.Log("DebugInput: frame: " + Time.frameCount.ToString() +
                          " Adding mouse input.");
            } // End: if (debugInput).

            // Add the mouse data to the list.
            inputDataList.Add(mouseData);
        }
        else
        {
            inputDataPool.Add(mouseData);
            mouseData = null;
            lastFakeMouseTouch = null;
        } // End: if (mouseData.valid).

        if (debugInput && (inputDataList.Count > 0))
        {
            Debug.Log("DebugInput: frame: " + Time.frameCount.ToString() +
                      " inputDataList.Count: " + inputDataList.Count.ToString());
            for (int i = 0; i < inputDataList.Count; i++)
            {
                InputData data = inputDataList[i];
                Debug.Log("Id: " + data.id);
                Debug.Log("Phase: " + data.phase);
                Debug.Log("WasTap: " + data.wasTap); 
            } // End: For each touch.
        } // End: if (debugInput && ...
    } // End: TouchUpdate().

    #region Public Hover.

    //==========================================================================
    //==========================================================================
    #region Private Fields.

    //==============================================
    static InputManager inputManagerInstance;
    InputData hoverData;
    InputData lastFakeMouseTouch;
    float lastTapTimer;
    int lastTapCount;

    #endregion Private Fields.
    //==========================================================================
    //==========================================================================
    #region Object Pooling.

    //==============================================
    private const int inputDataPoolCapacity = 32;
    List<InputData> inputDataPool = new List<InputData>(inputDataPoolCapacity);

    #endregion Object Pooling.
    //==========================================================================

    #endregion Public Hover.
    //==========================================================================
    //==========================================================================
    #region Touch.

    //==============================================
    // This is the time at which we'll consider the initial touch processed when
    // receiving a phase of ENDED. After which, we consider the touch to be a
    // drag.
    [Header("===========================================")]
    [Header("When receiving touches of a phase of...")]
    [Header("===========================================")]
    [Tooltip("ENDED, we consider they touch to be a tap after this time. After which, we consider the touch to be a drag.")]
    public float tapTime = 0.3f;

    //==============================================
    [Tooltip("Should we use the tap time defined here, or the value passed from the device if supported.")]
    public bool overrideSingleTapTimeout = true;

    //==============================================
    [Tooltip("If override single tap timeout, use this value to differentiate between two consecutive taps and two seperate taps.")]
    public float multiTapTimeout = 0.3f;

    //==============================================
    [Tooltip("Should we use the moved threshold defined here, or the value passed from the device if suppoerted.")]
    public bool overrideMovedThreshold = true;

    //==============================================
    // Untiy's native assigner for Android hard codes a mapping to a mouse left
    // click. However, it's setup to not be possible to map it to a custom
    // click.
    public string fakeTouchAxis = "Shoot";

    #endregion Touch.
    //==========================================================================
    //==========================================================================
    // The list of all current touches since the last call to update.
    #region InputData List.

    //==============================================
    List<InputData> oldInputDataList = new List<InputData>(16);
    public List<InputData> inputDataList = new List<InputData>(16);

    #endregion InputData List.
    //==========================================================================
} // End: InputManager.
