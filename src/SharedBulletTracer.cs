/*
 * Draws up to maxTracers bullet tracers as one Vectrosity discrete line. Each tracer is split into
 * tracerSegments segments, and their points, UVs and colours sit in fixed slices of the shared
 * line arrays. A spawn writes into the next slot of a ring buffer, overwriting the oldest tracer,
 * and sets three countdown timers that run from 1 to 0: overall life, texture scroll and fade.
 * Update walks backward from the newest slot, advances live tracers, moves anchored starts, and
 * redraws. When the newest tracer has expired, the line object is deactivated until the next
 * spawn.
 */
using UnityEngine;
using Vectrosity;

public class SharedBulletTracer : MonoBehaviour
{
    //VectorLine customisation
    public float lineWidth = 50f;//The width in 1/1024ths of the height of the screen (default is 2)

    //ANIMATIONS
    public AnimationCurve scrollCurve;

    public AnimationCurve fadeCurve;

    /// <summary>
    /// Width of the scrolling texture window, as a fraction of scroll curve time. SetUVsOnLine uses
    /// it as the gap between its left and right sample points.
    /// </summary>
    public float textureVisiblePercentage = 0.25f;

    public float tracerScrollTime = 0.1f;

    public float tracerFadeTime = 1f;

    /// <summary>
    /// maxTracers and tracerSegments size the arrays and the point buffer in Awake, and later serve
    /// as strides and wrap limits. They must keep their Awake values.
    /// </summary>
    public int maxTracers = 15;

    public int tracerSegments = 10;

    //the current lifetime of each tracer
    //- each goes from 1.0 to 0.0
    private float[] tracerT;

    //the current scrollTime of each tracer
    //- each goes from 1.0 to 0.0
    private float[] tracerScrollT;

    //the current fadeTime of each tracer
    //- each goes from 1.0 to 0.0
    private float[] tracerFadeT;

    //the texture index of each tracer
    private int[] tracerTextureIndex;

    //the starting point of each tracer (not evaluated to a position)
    private BulletTracerAnchor[] startAnchor;

    //the ending point of each tracer (actual position)
    private Vector3[] end;

    //the starting point of each tracer (actual position)
    private Vector3[] start;

    /// <summary>
    /// Per-second decrease of tracerT, equal to 1 / tracerLifeTime, so tracerT reaches 0 after the
    /// longer of the scroll and fade times. scrollSpeed and fadeSpeed do the same for their own
    /// durations.
    /// </summary>
    private float updateSpeed = 1f;

    private float scrollSpeed = 1f;

    private float fadeSpeed = 1f;

    //Keeping track of spawned tracers
    private int lastTracerIndex;

    public Material lineMaterial;
    public Material lineMaterialDeluxe;

    private VectorLine vectorLine;

    //local variables for setting the preset outfits of the tracers.

    public Vector2 uvLeft = new Vector2(0f, 0f);

    public Vector2 uvRight = new Vector2(0f, 1f);

    /// <summary>
    /// Points of unused and discarded segments are parked here, since the point array keeps a fixed
    /// length.
    /// </summary>
    private Vector3 farAway = new Vector3(-1000f, -1000f, -1000f);

    private Color white = Color.white;

    private float inverseSegments = 1f;

    //total lifetime of each tracer - READ ONLY
    private float tracerLifeTime;

    //the animation time length of the Curve Properties.
    private float scrollCurveTime = 1f;
    private float fadeCurveTime = 1f;

    void Initialise()
    {
        // Zero or negative durations give a speed of float.MaxValue, so the matching timer drops
        // below 0 on the next update instead of dividing by zero. Example: scroll 0.1 and fade 1
        // give lifetime 1, updateSpeed 1, scrollSpeed 10 and fadeSpeed 1.
        tracerLifeTime = Mathf.Max(tracerScrollTime, tracerFadeTime);
        if(tracerLifeTime <= 0f)
        {
            updateSpeed = float.MaxValue;
        }
        else updateSpeed = 1f / tracerLifeTime;

        if(tracerScrollTime <= 0f)
        {
            scrollSpeed = float.MaxValue;
        }
        else scrollSpeed = 1f / tracerScrollTime;

        if(tracerFadeTime <= 0f)
        {
            fadeSpeed = float.MaxValue;
        }
        else fadeSpeed = 1f / tracerFadeTime;

        // With no segments the reciprocal falls back to 1 instead of dividing by zero.
        if(tracerSegments <= 0)
        {
            inverseSegments = 1f;
        }
        else inverseSegments = 1.0f / tracerSegments;

        if(lineMaterial == null)
        {
            lineMaterial = new Material(Shader.Find("Particles/Additive"));
        }

        if(scrollCurve.keys != null && scrollCurve.keys.Length > 0)
        {
            scrollCurveTime = scrollCurve.keys[scrollCurve.keys.Length - 1].time;
        }

        if(fadeCurve.keys != null && fadeCurve.keys.Length > 0)
        {
            fadeCurveTime = fadeCurve.keys[fadeCurve.keys.Length - 1].time;
        }
    }

    void Awake()
    {
        Initialise();

        tracerScrollT = new float[maxTracers];
        tracerFadeT = new float[maxTracers];
        tracerT = new float[maxTracers];
        startAnchor = new BulletTracerAnchor[maxTracers];
        end = new Vector3[maxTracers];
        start = new Vector3[maxTracers];

        // Two points per segment for a discrete line. All start at farAway, so no tracer shows
        // before its first spawn.
        Vector3[] points = new Vector3[maxTracers * tracerSegments * 2];
        for(int i = 0; i < points.Length; i++)
        {
            points[i] = farAway;
        }

        Material actual = lineMaterial;
        if(Qualities.quality == Quality.Deluxe && lineMaterialDeluxe != null)
        {
            actual = lineMaterialDeluxe;
        }

        vectorLine = new VectorLine(gameObject.name + "VectorLine", points, Color.white, actual, lineWidth, LineType.Discrete, Joins.None);

        // The line object takes this transform as parent and this layer. It stays inactive until
        // SpawnTracer activates it, which lets Update return early.
        if(vectorLine != null)
        {
            if(vectorLine.vectorObject != null)
            {
                vectorLine.vectorObject.transform.parent = this.transform;
                vectorLine.vectorObject.layer = gameObject.layer;
                vectorLine.vectorObject.SetActive(false);
            }
        }

        InitialisationController.RegisterLatePostLoadMessageObject(OnPostLoad);
    }

    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }

    void OnPostLoad()
    {
        if(vectorLine != null)
        {
            // Tracer points are written from world positions of transforms, so the line object is
            // placed back at the origin once loading finishes.
            vectorLine.vectorObject.transform.position = Vector3.zero;
        }
    }

    #region TRACERSPAWN
    void SpawnTracer(int lineIndex, Vector3 start, Vector3 end, float timeSinceShot)
    {
        // Timers start below 1 by the time already elapsed since the shot. With scrollSpeed 10 and
        // timeSinceShot 0.05, tracerScrollT starts at 0.5, halfway through the scroll.
        tracerT[lineIndex] = 1f - updateSpeed * timeSinceShot;

        tracerScrollT[lineIndex] = 1f - scrollSpeed * timeSinceShot;

        tracerFadeT[lineIndex] = 1f - fadeSpeed * timeSinceShot;

        SetPointsOnLine(start, end, lineIndex);

        SetUVsOnLine(lineIndex);

        SetColoursOnLine(lineIndex);

        // Activating the line object restarts Update's work after all tracers had expired.
        if(vectorLine.vectorObject != null)
        {
            vectorLine.vectorObject.SetActive(true);
            vectorLine.vectorObject.layer = this.gameObject.layer;
        }
    }

    public void SpawnTracer(Vector3 _start, Vector3 _end, float timeSinceShot)
    {
        // Ring-buffer slot: with maxTracers 15, index 14 advances to 15 % 15 = 0, overwriting the
        // oldest tracer.
        lastTracerIndex++;
        lastTracerIndex %= maxTracers;
        SpawnTracer(lastTracerIndex, _start, _end, timeSinceShot);
    }

    public void SpawnTracer(BulletTracerAnchor _startAnchor, Vector3 end, float timeSinceShot)
    {
        lastTracerIndex++;
        lastTracerIndex %= maxTracers;

        // Kept so UpdateTracer can keep moving this tracer's start with the anchor.
        startAnchor[lastTracerIndex] = _startAnchor;
        SpawnTracer(lastTracerIndex, _startAnchor.transform.position, end, timeSinceShot);
    }
    #endregion

    #region TRACERSEGMENTS(SETPOINTS) 
    void SetPointsOnLine(Vector3 _start, Vector3 _end, int lineIndex)
    {
        start[lineIndex] = _start;
        end[lineIndex] = _end;

        // Length of one segment. From (0,0,0) to (10,0,0) with 10 segments each step is (1,0,0),
        // giving ten consecutive pieces.
        Vector3 unitVectorDifference = (_end - _start) * inverseSegments;

        Vector3 segStart = _start;
        Vector3 segEnd = _start + unitVectorDifference;
        for(int i = 0; i < tracerSegments; i++)
        {
            SetPointsOnSegment(lineIndex, i, segStart, segEnd);
            segStart += unitVectorDifference;
            segEnd += unitVectorDifference;
        }
    }

    /// <summary>
    /// Each tracer owns tracerSegments * 2 consecutive points. With 10 segments, segment 4 of
    /// tracer 3 starts at 3*20 + 4*2 = 68.
    /// </summary>
    void SetPointsOnSegment(int lineIndex, int segmentIndex, Vector3 segmentStart, Vector3 segmentEnd)
    {
        //intial index for segment in point array

        int segIndex = lineIndex * tracerSegments * 2 + segmentIndex * 2;

        //move to a segment
        vectorLine.points3[segIndex] = segmentStart;
        ++segIndex;

        //move to the second point
        vectorLine.points3[segIndex] = segmentEnd;
    }
    #endregion

    #region TRACERSEGMENTS(SETUP UV'S) 
    void SetUVsOnLine(int lineIndex)
    {
        // Normalised scroll progress, clamped so a timer below 0 stays at the end of the curve.
        // With curve time 1, visible 0.25 and tracerScrollT 0.5: currTime is 0.5 and rightTime
        // 0.75. The left edge then samples the curve at 0.375 and the right edge at 0.625.
        float currTime = (1f - Mathf.Max(0f, tracerScrollT[lineIndex])) * scrollCurveTime;

        //the rightt time - shifted left by the gap percentage
        float rightTime = (1f - textureVisiblePercentage) * scrollCurveTime;
        float _right = scrollCurve.Evaluate(textureVisiblePercentage + (currTime) * rightTime);
        float _left = scrollCurve.Evaluate((currTime) * rightTime);

        for(int i = 0; i < tracerSegments; i++)
        {
            // _right is passed as startX and _left as endX. Texture x therefore runs from the
            // right sample at the tracer's start to the left sample at its end, split evenly
            // across segments.
            SetUVsOnSegment(lineIndex, i, _right, _left);
        }
    }

    /// <summary>
    /// UVs and colours use four entries per segment, so a segment's slice starts at (lineIndex *
    /// tracerSegments + segmentIndex) * 4. The first two entries get x and the last two get xNext.
    /// </summary>
    void SetUVsOnSegment(int lineIndex, int segmentIndex, float startX, float endX)
    {
        //intial index for segment in point array
        int segIndex = lineIndex * tracerSegments * 4 + segmentIndex * 4;

        //calculate a proportional x value for our segment
        float deltaX = (endX - startX) * inverseSegments;
        float x = startX + deltaX * segmentIndex;
        float xNext = startX + deltaX * (segmentIndex + 1);

        uvLeft.x = x;
        uvRight.x = x;
        vectorLine.lineUVs[segIndex] = uvLeft;
        ++segIndex;
        vectorLine.lineUVs[segIndex] = uvRight;
        ++segIndex;

        uvLeft.x = xNext;
        uvRight.x = xNext;
        vectorLine.lineUVs[segIndex] = uvLeft;
        ++segIndex;
        vectorLine.lineUVs[segIndex] = uvRight;
    }
    #endregion 

    #region TRACERSEGMENTS(SETUP COLOURS) 
    void SetColoursOnLine(int lineIndex)
    {
        // Fade progress on the same clamped scale. Every segment of a tracer gets the same alpha
        // from fadeCurve.
        float currTime = (1f - Mathf.Max(0f, tracerFadeT[lineIndex])) * fadeCurveTime;

        for(int i = 0; i < tracerSegments; i++)
        {
            SetColoursOnSegment(lineIndex, i, currTime);
        }
    }

    void SetColoursOnSegment(int lineIndex, int segmentIndex, float t)
    {
        //intial index for segment in point array
        int segIndex = lineIndex * tracerSegments * 4 + segmentIndex * 4;

        Color c = white;
        c.a = fadeCurve.Evaluate(t);

        vectorLine.lineColors[segIndex] = c;
        ++segIndex;
        vectorLine.lineColors[segIndex] = c;
        ++segIndex;
        vectorLine.lineColors[segIndex] = c;
        ++segIndex;
        vectorLine.lineColors[segIndex] = c;
    }
    #endregion

    #region TRACERUPDATE
    //removes the tracer from consideration and removes it from the view by
    //making it invisible
    void DiscardTracer(int index)
    {
        for(int i = 0; i < tracerSegments; i++)
        {
            SetPointsOnSegment(index, i, farAway, farAway);
        }
    }

    //what to do each frame with a single tracer
    void UpdateTracer(int lineIndex)
    {
        //update each tracer
        tracerT[lineIndex] = tracerT[lineIndex] - updateSpeed * Time.deltaTime;

        tracerScrollT[lineIndex] = tracerScrollT[lineIndex] - scrollSpeed * Time.deltaTime;

        tracerFadeT[lineIndex] = tracerFadeT[lineIndex] - fadeSpeed * Time.deltaTime;

        //discard dead tracers
        if(tracerT[lineIndex] < 0)
        {
            // Only the points are moved away. UVs and colours stay as they are until a later spawn
            // reuses the slot.
            DiscardTracer(lineIndex);
        }
        else
        {
            if(startAnchor[lineIndex] != null)
            {
                // While the anchor is active, the start is recomputed from it each frame against
                // the stored end. Once the anchor reports inactive it is dropped, and the start
                // stays where it last was.
                if(!startAnchor[lineIndex].AnchorActive)
                {
                    startAnchor[lineIndex] = null;
                }
                else SetPointsOnLine(startAnchor[lineIndex].transform.position, end[lineIndex], lineIndex);
            }

            SetUVsOnLine(lineIndex);
            SetColoursOnLine(lineIndex);
        }

    }
    #endregion

    #region TRACERUPDATE(MainUpdate) 
    void Update()
    {
        if(Application.isEditor)
        {
            // In the editor, speeds and curve times are recomputed every frame from the current
            // field values.
            Initialise();
        }

        if(!vectorLine.vectorObject.activeSelf)
        {
            return;
        }

        //whether any tracer is still alive
        bool anyLeftAlive = true;

        //go through all the tracers
        for(int i = lastTracerIndex; ;)
        {
            // Walks backward from the newest slot, wrapping from 0 to maxTracers - 1. It stops at
            // the first slot whose timer is not positive, or after one full lap. If the newest
            // slot itself has expired, the line is hidden and nothing is drawn.
            if(tracerT[i] > 0f)
            {
                UpdateTracer(i);
            }
            else if(i == lastTracerIndex)
            {
                anyLeftAlive = false;
                vectorLine.vectorObject.SetActive(false);
                break;
            }
            else break;

            --i;
            if(i < 0)
            {
                i = maxTracers - 1;
            }

            if(i == lastTracerIndex) break;
        }

        if(anyLeftAlive)
        {
            // Sends the updated points, colours and UVs to the Vectrosity line.
            Vector.DrawLine3DViewportWidth(vectorLine);
            Vector.UpdateColors(vectorLine);
            Vector.UpdateUVs(vectorLine);
        }
    }
    #endregion
}
