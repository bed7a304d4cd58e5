/*
 * Scrolls this object along scrollAxis by pointer drag or by an input axis, with optional inertia
 * and limits. Pointer messages turn drag deltas into localTravel and a velocity, and Update turns
 * the scroll axis into the same two values. UpdatePosition uses them, called from FixedUpdate with
 * physics or from Update while timeScale is zero: it applies travel directly while a drag or axis
 * scroll is active, and otherwise lets the velocity decay by friction. SetScrollerPosition clamps
 * the target to the limits that GenerateScrollLimit builds from child renderer bounds and the
 * visible area, then moves the rigidbody or the transform.
 */
using UnityEngine;

// NOTE: can't attach UIElement directly to scrolling object
public class UIDragScroll : MonoBehaviour
{
    /// <summary>
    /// Drag deltas are multiplied by this vector one component at a time, and clamping applies only
    /// on axes whose component is positive.
    /// </summary>
    public Vector3 scrollAxis = Vector3.up;
    /// <summary>
    /// Enables coasting on the velocity left over after a release.
    /// </summary>
    public bool inerita = true;
    /// <summary>
    /// Share of the velocity removed on each UpdatePosition call.
    /// </summary>
    public float friction = 0.1f;
    /// <summary>
    /// How far, in input position units, the pointer must move from the down position before a drag
    /// starts scrolling.
    /// </summary>
    public float scrollThreshold;
    /// <summary>
    /// Local visible-area edges; when viewPortRelavtiveLimits is set, they become per-axis
    /// multipliers on the camera viewport edges.
    /// </summary>
    public Vector3 upperVisibleArea = new Vector3(0.0f,0.0f,0.0f);
    public Vector3 lowerVisibleArea = new Vector3(0.0f,-20.0f,0.0f);
    /// <summary>
    /// Clamp range for localPosition, which GenerateScrollLimit overwrites when dynamicExtents is
    /// on.
    /// </summary>
    public Vector3 upperScrollLimit = new Vector3(0.0f,20.0f,0.0f);
    public Vector3 lowerScrollLimit = new Vector3(0.0f,0.0f,0.0f);
    public bool viewPortRelavtiveLimits = false;
    public string viewPortCamTag = "UICamera";
    /// <summary>
    /// When false, SetScrollerPosition moves without clamping.
    /// </summary>
    public bool lockToLimits = true;
    public bool dynamicExtents = true;
    public Camera viewPortCam;
    /// <summary>
    /// With the default 0.0001, an accumulated axis value of 500 gives a local travel of -0.05
    /// along scrollAxis.
    /// </summary>
    public float inputScrollAxisSensitivity = 0.0001f;
    public string inputScrollAxis = "Scroll";
    Camera scrollCam;
    
    // Use this for initialization
    
    Vector3 startingLocalPosition;
    /// <summary>
    /// The initialised guard is needed because SetScrollerPosition also calls Start, possibly
    /// before Unity does; the first call captures the rest position and builds the limits.
    /// </summary>
    void Start()
    {
        if (!initialised)
        {
            startingLocalPosition = transform.localPosition;
            GenerateScrollLimit();
            initialised = true;
        }
    }
    /// <summary>
    /// Can be called while scrolled: it saves the current position, measures at the rest position,
    /// and puts the saved position back at the end.
    /// </summary>
    public void GenerateScrollLimit()
    {
        // The camera is looked up by tag only when none is assigned; it is used only for
        // viewport-relative limits.
        if (viewPortCam == null && viewPortCamTag != string.Empty)
        {
            GameObject go = CachedUniqueTagObjectMap.GetObject(viewPortCamTag);
            if (go != null)
            {
                viewPortCam = go.camera;
            }
        }
        Vector3 currentPosition = transform.localPosition;
        transform.localPosition = startingLocalPosition; //set to zero to work out postion extents
        
        if (dynamicExtents)
        {
            bool first = true;
            Vector3 high = Vector3.zero;
            Vector3 low = Vector3.zero;
            // The true argument includes inactive children, so hidden content still widens the
            // limits; with no renderers, high and low stay at zero.
            foreach (var renderer in GetComponentsInChildren<Renderer>(true))
            {
                // visual adjustments for alignment
                // restricted to children of script owner
                Vector3 localHigh = (renderer.transform.position - transform.position + renderer.bounds.extents);
                Vector3 localLow = (renderer.transform.position - transform.position - renderer.bounds.extents);
                
                // Vector3 becomes a Vector4 with w of zero, so only the rotation and scale of
                // worldToLocalMatrix apply to these offsets.
                localLow = transform.worldToLocalMatrix * localLow;
                localHigh = transform.worldToLocalMatrix * localHigh;
                
                if (first)
                {
                    high = localHigh;
                    low = localLow;
                    first = false;
                }
                else
                {
                    high = Vector3.Max(high, localHigh);
                    low = Vector3.Min(low, localLow);
                }
            }
            
            // Limits start at zero, so an axis whose content fits inside the visible area cannot
            // scroll.
            lowerScrollLimit = Vector3.zero;
            upperScrollLimit = Vector3.zero;

            Vector3 visibleLow = lowerVisibleArea;
            Vector3 visibleHigh = upperVisibleArea;
            if (viewPortRelavtiveLimits)
            {
                // Each viewport point's z is the world-z gap from the camera to this object, so
                // the corners fall on the object's depth plane.
                Vector3 viewportBottomLeft = new Vector3(0.0f, 0.0f, transform.position.z - viewPortCam.transform.position.z);
                Vector3 viewportBottomRight = new Vector3(1.0f, 0.0f, transform.position.z - viewPortCam.transform.position.z);
                Vector3 viewportTopRight = new Vector3(1.0f, 1.0f, transform.position.z - viewPortCam.transform.position.z);
                
                Vector3 viewportTopLeft = new Vector3(0.0f, 1.0f, transform.position.z - viewPortCam.transform.position.z);
                Vector3 localPos;
                
                //if in ortho we have to do it this way
                localPos = viewPortCam.ViewportToWorldPoint(viewportBottomLeft) - transform.position;
                visibleHigh = localPos;
                visibleLow = localPos;
                
                localPos = viewPortCam.ViewportToWorldPoint(viewportBottomRight) - transform.position;
                visibleHigh = Vector3.Max(visibleHigh, localPos);
                visibleLow = Vector3.Min(visibleLow, localPos);
                
                localPos = viewPortCam.ViewportToWorldPoint(viewportTopRight) - transform.position;
                visibleHigh = Vector3.Max(visibleHigh, localPos);
                visibleLow = Vector3.Min(visibleLow, localPos);
                
                localPos = viewPortCam.ViewportToWorldPoint(viewportTopLeft) - transform.position;
                visibleHigh = Vector3.Max(visibleHigh, localPos);
                visibleLow = Vector3.Min(visibleLow, localPos);
                
                //test to see if there are any limits imposed
                visibleHigh.x *= upperVisibleArea.x;
                // Here the visible-area vectors act as multipliers: 1 keeps the viewport edge, and
                // 0 moves that side to this object's position.
                visibleHigh.y *= upperVisibleArea.y;
                visibleHigh.z *= upperVisibleArea.z;
                
                visibleLow.x *= lowerVisibleArea.x;
                visibleLow.y *= lowerVisibleArea.y;
                visibleLow.z *= lowerVisibleArea.z;
                
            }
            // Content overhanging the visible bottom lets the object move up by the overhang, and
            // content above the top lets it move down. Example on y: low -50 with visibleLow -20
            // gives upperScrollLimit.y 30, and high 10 with visibleHigh 0 gives lowerScrollLimit.y
            // -10, so y is clamped to [-10, 30].
            if (low.x < visibleLow.x)
                upperScrollLimit.x = visibleLow.x - low.x;
            
            
            if (high.x > visibleHigh.x)
                lowerScrollLimit.x = visibleHigh.x - high.x;
            
            if (low.y < visibleLow.y)
                upperScrollLimit.y = visibleLow.y - low.y;
            
            
            if (high.y > visibleHigh.y)
                lowerScrollLimit.y = visibleHigh.y - high.y;
            
            if (low.z < visibleLow.z)
                upperScrollLimit.z = visibleLow.z - low.z;
            
            
            if (high.z > visibleHigh.z)
                lowerScrollLimit.z = visibleHigh.z - high.z;
        }
        transform.localPosition = currentPosition;
        
    }
    /// <summary>
    /// Pointer position at the latest down event, used for the scrollThreshold test.
    /// </summary>
    Vector3 downPosition = Vector3.zero;
    Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Velocity of the latest drag or axis step, copied back into velocity on release so coasting
    /// starts from it.
    /// </summary>
    Vector3 lastVelocity = Vector3.zero;
    
    /// <summary>
    /// Travel that UpdatePosition applies directly once and then clears.
    /// </summary>
    Vector3 localTravel = Vector3.zero;
    
    /// <summary>
    /// The previous input event; its worldPoint is where the next drag delta starts, and its valid
    /// flag decides whether direct travel applies.
    /// </summary>
    UIElementInputData lastInput = new UIElementInputData();
    
    bool scrolling = false;
    /// <summary>
    /// Set by ResetPosition; the next UpdatePosition handles it by snapping back to the rest
    /// position.
    /// </summary>
    bool resetPosition = false;

    
    // Update is called once per frame
    void Update ()
    {
        // timeScale == 0, we're PAUSED
        float deltaTime = Time.deltaTime;
        // Unity does not run FixedUpdate while timeScale is zero, so while paused the position is
        // stepped here, using real time and no physics.
        if (Time.timeScale == 0)
        {
            deltaTime = DeltaRealtime.deltaRealtime;
            UpdatePosition(deltaTime, false);
        }

        // step1 - get the current input axis value and aggregate into a 0's value...
        //           the exponential smoothing to this aggregate accumulation so it dies down, so we dont try to scroll to infinity and beyond..
        inputScrollAxisValue += Input.GetAxis( inputScrollAxis );

        // step 2 - exponential smoother on our accumulation.. this might be a bit harsh and reduce the inputs too dramastically..
        //          tweaking could be required to get a perfect feel from the side effect of this..
        float deltaScale	= Mathf.Min( 1.0f, deltaTime * 10.0f );
        // On a 0.016 s frame, deltaScale is 0.16, so 84% of the accumulated value remains each
        // frame and it fades away once input stops.
        inputScrollAxisValue	= inputScrollAxisValue - ( inputScrollAxisValue * deltaScale );

        // The raw axis must also be non-zero, so axis scrolling ends as soon as raw input stops,
        // even if some accumulated value is left.
        if ( Mathf.Abs( inputScrollAxisValue ) > 0.0f && Mathf.Abs(Input.GetAxisRaw( inputScrollAxis ) ) > 0.0f )
        {
            scrollAxisActive = true;
            localTravel = scrollAxis * -inputScrollAxisValue * inputScrollAxisSensitivity;
            scrolling = true;
            
            // i suspect this is all wrong and deltaTime of 0 i wouldnt think was possible... 
            float deltaTimeScale = 0.0f;
            if (deltaTime > 0)
            {
                deltaTimeScale = 1.0f/(deltaTime);
            }
            // Travel per second: 0.05 units in a 0.02 s frame gives 2.5 units per second, also
            // stored in lastVelocity for coasting.
            lastVelocity = velocity = localTravel * deltaTimeScale;
        }
        else
            if ( scrollAxisActive == true )
            {
                // Axis input has just ended, so its last velocity passes to inertia and direct
                // mode ends.
                velocity 				= lastVelocity;
                scrolling 				= false;
                scrollAxisActive		= false;
            }
        
    }
    
    /// <summary>
    /// Calling Start first makes sure the limits exist even if this runs before Unity's Start.
    /// </summary>
    public void SetScrollerPosition(Vector3 localPosition,bool usePhysics)
    {
        Start();
        if (lockToLimits)
        {
            if (scrollAxis.x > 0.0f)
            {
                localPosition.x = Mathf.Clamp(localPosition.x, lowerScrollLimit.x, upperScrollLimit.x);
            }
            if (scrollAxis.y > 0.0f)
            {
                localPosition.y = Mathf.Clamp(localPosition.y, lowerScrollLimit.y, upperScrollLimit.y);
            }
            if (scrollAxis.z > 0.0f)
            {
                localPosition.z = Mathf.Clamp(localPosition.z, lowerScrollLimit.z, upperScrollLimit.z);
            }
        }
        
        Vector3 localDelta = localPosition - transform.localPosition;
        // Vector3 becomes a Vector4 with w of zero, so the local delta is rotated and scaled into
        // a world direction.
        Vector3 worldDelta = transform.localToWorldMatrix * localDelta;
        // Reads the Rigidbody's position even on the non-physics path, so this object needs a
        // Rigidbody.
        Vector3 newWorldPosition = rigidbody.position + worldDelta;
        if (usePhysics)
        {
            // FixedUpdate passes true, so the move goes through the Rigidbody; the paused call
            // from Update passes false and sets the transform directly.
            rigidbody.MovePosition(newWorldPosition);
        }
        else
        {
            transform.position = newWorldPosition;
        }
        
    }
    
    /// <summary>
    /// A pending reset takes priority over any queued travel or velocity.
    /// </summary>
    private void UpdatePosition(float deltaTime,bool usePhysics)
    {	
        // Used in reset..
        if( resetPosition == true )
        {
            resetPosition = false;
            scrolling = false;

            velocity		= Vector3.zero;
            lastVelocity	= Vector3.zero;
            localTravel		= Vector3.zero;

            SetScrollerPosition( startingLocalPosition, usePhysics );
            return;
        }
        
        Vector3 moveAmount = Vector3.zero;
        
        // More immediate response "current userinput" locked to
        // scrolling..
        if( scrolling == true
           && ( (lastInput != null && lastInput.valid == true )
			   || scrollAxisActive == true ) )
        {
            // Direct mode applies the queued travel exactly once and zeroes velocity, so the same
            // step does not also coast.
            moveAmount = localTravel;
            localTravel = velocity = Vector3.zero;
        }
        else if( inerita == true )
        {
            // We are now using velocity ...
            moveAmount =  velocity * deltaTime;
            Vector3 lastVel =  velocity;
            // Example: velocity 100 at a step of 0.02 s moves 2 units, and a friction of 0.1 then
            // leaves 90, then 81.
            velocity = velocity - ( velocity * friction );
            // A velocity that reverses or reaches zero, as happens when friction is 1 or more, is
            // stopped outright.
            if (Vector3.Dot(velocity, lastVel) <= 0.0f)
            {
                velocity = Vector3.zero;
            }
        }
        else
        {
            // Without inertia, movement stops as soon as direct travel ends.
            velocity = Vector3.zero;
        }
        SetScrollerPosition(transform.localPosition + moveAmount, usePhysics);
    }
    void FixedUpdate()
    {
        UpdatePosition(Time.fixedDeltaTime, true);
    }
    
    // Input events
    void OnInputCanceled(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        // lastInput refers to the event's own object, so clearing valid also changes that input
        // data; coasting then starts from lastVelocity.
        lastInput = inputData;
        lastInput.valid = false;
        velocity = lastVelocity;
        scrolling = false;
    }
    
    void OnInputUp(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        // A release ends the drag the same way a cancel does.
        lastInput = inputData;
        lastInput.valid = false;
        velocity = lastVelocity;
        scrolling = false;
    }
    
    void OnInputDown(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        // Records where the drag started, for the threshold test, and which camera delivered it.
        downPosition = inputData.position;
        lastInput = inputData;
        scrollCam = inputData.cam;
    }
    
    void OnInputStationary(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        // Holding still zeroes all motion, so releasing after a pause does not fling; the event is
        // marked processed only once scrolling has begun.
        lastInput = inputData;
        localTravel = lastVelocity = velocity = Vector3.zero;
        inputData.processed = scrolling;
    }
    
    void OnInputMoved(UIElementInputData inputData)
    {
        if (!enabled)
        {
            return;
        }

        // A delta is computed only when there is a valid previous input and a camera; otherwise
        // the event just turns scrolling on and becomes the previous input.
        if (inputData.cam != null)
        {
            scrollCam = inputData.cam;
        }
        
        // fixed position to position move support
        if (lastInput != null && lastInput.valid && scrollCam != null)
        {
            Vector3 lastWorldPoint = lastInput.worldPoint;
            Vector3 worldPoint = inputData.worldPoint;
            Vector3 worldDelta =  worldPoint - lastWorldPoint;
            // Masking example: with scrollAxis (0,1,0), a local drag of (3,4,0) keeps only
            // (0,4,0).
            localTravel = transform.worldToLocalMatrix * worldDelta;
            localTravel.x *= scrollAxis.x;
            localTravel.y *= scrollAxis.y;
            localTravel.z *= scrollAxis.z;
            
            float mag = (downPosition - inputData.position).magnitude;
            
            // Returning here leaves lastInput at the earlier event, so once the threshold is
            // passed, the first travel covers all movement since that event.
            if (!scrolling && mag < scrollThreshold)
                return;
            
            // Uses real time while paused and the input's own delta otherwise; a zero delta leaves
            // the velocity at zero.
            float deltaTimeScale = 0.0f;
            if (Time.timeScale == 0)
            {
                if( DeltaRealtime.deltaRealtime > 0 )
                {
                    deltaTimeScale = 1.0f/(DeltaRealtime.deltaRealtime);
                }
            }
            else
            {
                
                if (inputData.deltaTime > 0)
                {
                    deltaTimeScale = 1.0f/(inputData.deltaTime);
                }
                
            }
            
            lastVelocity = velocity = localTravel * deltaTimeScale;
        }
        scrolling = true;
        
        lastInput = inputData;
        // scrolling is always true at this point, so every move that gets here is marked
        // processed.
        inputData.processed = scrolling;
    }
    
    /// <summary>
    /// Only sets a flag; the snap back happens on the next UpdatePosition.
    /// </summary>
    public void ResetPosition()
    {
        resetPosition = true;
    }
    
    private bool initialised = false;

    /// <summary>
    /// True while the scroll axis is driving travel, which lets direct mode run without a pointer
    /// drag.
    /// </summary>
    private bool scrollAxisActive = false;
    /// <summary>
    /// Accumulated scroll-axis input, reduced each frame in Update.
    /// </summary>
    private float inputScrollAxisValue = 0.0f;
}
