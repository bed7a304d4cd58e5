/*
 * Moves a target transform, which defaults to this object's own transform, so that selected axes
 * track another transform. It can keep the offset measured at Start and can ease motion with
 * SmoothDamp. Outside the editor's edit mode, the tracked object comes from the inspector or is
 * looked up in the post-load callback registered in Awake: first by tag through a cached map, then
 * by name, either under a search root or scene-wide. The followWhen setting picks which Unity
 * callback calls Follow; LateFixedUpdate mode counts physics steps in FixedUpdate and replays that
 * many follows in LateUpdate. Instead of following, the target can be parented to the tracked
 * object on post-load or Start, after which the component disables itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowXYZ : MonoBehaviour
{
    public Transform target;
    public Transform followObject;
    public string followObjectTag;
    public string followObjectName;
    public Transform searchRoot;
    public bool smoothFollow;
    public float smoothingWeight;
    public bool executeInEditMode;
    public bool attachOnAwake;
    public bool attachOnStart;
    public bool debugFollowXYZ;
    /// <summary>
    /// Number of physics steps since the last LateUpdate; only LateUpdate in LateFixedUpdate mode
    /// clears it, so in other modes it just keeps growing.
    /// </summary>
    int lateFixedUpdate;

    /// <summary>
    /// Target position minus tracked position, set by CalculateOffset at Start or through Offset,
    /// and added per axis in Follow while useOffset is on.
    /// </summary>
    private Vector3 offset;
    public Vector3 Offset
    {
        set { offset = value; }
        get { return offset; }
    }


    public bool x = true;
    public bool y = true;
    public bool z = true;
    public bool useOffset = true;
    public bool executeInGameMode = true;
    private Vector3 targetPosition = Vector3.zero;
    private Vector3 velocity = Vector3.zero;
    public enum FollowWhen
    {
        Update,
        FixedUpdate,
        LateUpdate,
        LateFixedUpdate,
        OnEnable
    }
    public FollowWhen followWhen = FollowWhen.FixedUpdate;

    /// <summary>
    /// Snaps the target once on the given axes with smoothing off, then restores the saved axis
    /// flags and smoothing so later follows behave as before; velocity is left as the unsmoothed
    /// branch of Follow set it.
    /// </summary>
    public void ResetPosition(bool setx, bool sety, bool setz)
    {
        bool smoothfollow = smoothFollow;
        bool followx = x, followy = y, followz = z;

        x = setx;
        y = sety;
        z = setz;
        smoothFollow = false;
        Follow();

        smoothFollow = smoothfollow;
        x = followx;
        y = followy;
        z = followz;
    }

    public void UseOffset(bool useOffset)
    {
        this.useOffset = useOffset;
    }

    public void SmoothFollowWeight(float followWeight)
    {
        smoothingWeight = followWeight;
    }

    public void SmoothFollow(bool follow)
    {
        smoothFollow = follow;
    }

    public void FollowX(bool follow)
    {
        x = follow;
    }

    public void FollowY(bool follow)
    {
        y = follow;
    }

    public void DontFollowY()
    {
        FollowY(false);
    }

    public void FollowZ(bool follow)
    {
        z = follow;
    }

    public void Follow(bool followX, bool followY, bool followZ)
    {
        x = followX;
        y = followY;
        z = followZ;
    }

    /// <summary>
    /// Returns at once in the editor outside play mode, so there only an inspector-assigned
    /// followObject is used. The tag lookup runs first and the name lookup only if nothing was
    /// found, so a tag match wins over a name match.
    /// </summary>
    public void SetFollowObject()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            return;
        }
        if (followObjectTag != string.Empty && followObject == null)
        {
            // A UnityException from the tag lookup is logged as an error, and the name lookup
            // below is still tried.
            try
            {
                GameObject go = CachedUniqueTagObjectMap.GetObject(followObjectTag);
                if (go != null)
                {
                    followObject = go.transform;
                }
            }
            catch (UnityEngine.UnityException)
            {
                Debug.LogError(GetType().Name + ".Start(): followObjectTag " + followObjectTag + " does not exist.");
            }
        }
        if (followObjectName != string.Empty && followObject == null)
        {
            if (searchRoot != null)
            {
                followObject = searchRoot.FindChildRecursive(followObjectName);
            }
            else
            {
                GameObject go = GameObject.Find(followObjectName);
                if (go != null)
                {
                    followObject = go.transform;
                }
            }
        }

    }

    private void Awake()
    {
        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
    }

    private void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }

    /// <summary>
    /// Called through InitialisationController once loading completes; target must be defaulted
    /// before anything below uses it.
    /// </summary>
    public void OnPostLoad()
    {
        if (target == null)
        {
            target = transform;
        }

        SetFollowObject();

        // Warns only when the found object matches neither the tag nor the name, and only with
        // debugging on.
        if (debugFollowXYZ && followObject != null && followObject.gameObject.tag != followObjectTag && followObject.name != followObjectName)
        {
            Debug.LogWarning(GetType().Name + ".Start(): followObjectTag or followObjectName do not match " + followObject.name + ".");
        }

        // With attachOnAwake in play mode, other components receive OnFollowXYZAttach before the
        // target is reparented, and this component is switched off so no further follows run;
        // unlike attachOnStart, local position and rotation are not reset.
        if (Application.isPlaying && followObject != null && attachOnAwake)
        {
            SendMessage("OnFollowXYZAttach", SendMessageOptions.DontRequireReceiver);
            target.parent = followObject;
            this.enabled = false;
        }
    }

    private void Start()
    {
        // Disabling here does not return, so the setup below still runs once; the direct Update
        // call then does nothing in play mode because executeInGameMode is off.
        if (!executeInGameMode && Application.isPlaying)
        {
            this.enabled = false;
        }

        if (followObject == null)
        {
            return;
        }

        // With attachOnStart, reparenting keeps the target's world placement unless useOffset is
        // off, in which case it snaps to the tracked object's origin and orientation.
        if (Application.isPlaying && attachOnStart)
        {
            target.parent = followObject;
            if (!useOffset)
            {
                target.localPosition = Vector3.zero;
                target.localRotation = Quaternion.identity;
            }
            this.enabled = false;
            return;
        }

        // Seeds targetPosition, records the current separation as the offset and clamps
        // smoothingWeight to 0..1 before the first follow.
        targetPosition = target.position;
        CalculateOffset();
        smoothingWeight = Mathf.Clamp(smoothingWeight, 0, 1);
        // Calling Update directly gives a follow at Start, but only if Update's own mode checks
        // pass.
        Update();

    }
    private void OnEnable()
    {
        if (followWhen != FollowWhen.OnEnable)
        {
            return;
        }
        if (!executeInGameMode || !Application.isPlaying)
        {
            return;
        }
        Follow();
    }

    /// <summary>
    /// Needs both target and followObject assigned; Start calls it only after checking
    /// followObject.
    /// </summary>
    public void CalculateOffset()
    {
        offset = target.position - followObject.position;
    }

    private void FixedUpdate()
    {
        // Counted before the mode check so LateFixedUpdate mode sees every physics step.
        lateFixedUpdate++;
        if (followWhen != FollowWhen.FixedUpdate)
        {
            return;
        }
        if (!executeInGameMode || !Application.isPlaying)
        {
            return;
        }
        Follow();
    }

    /// <summary>
    /// Each enabled axis takes the tracked coordinate plus the offset component (if useOffset);
    /// disabled axes keep the target's current value. Example: tracked x 10, offset x -2, y
    /// disabled with target y 5 gives x 8 and y 5.
    /// </summary>
    public void Follow()
    {
        if (followObject == null || target == null)
        {
            return;
        }
        float x = target.position.x;
        if (this.x)
        {
            x = followObject.position.x;
            if (useOffset)
            {
                x += offset.x;
            }
        }
        targetPosition.x = x;

        float y = target.position.y;
        if (this.y)
        {
            y = followObject.position.y;
            if (useOffset)
            {
                y += offset.y;
            }
        }
        targetPosition.y = y;

        float z = target.position.z;
        if (this.z)
        {
            z = followObject.position.z;
            if (useOffset)
            {
                z += offset.z;
            }
        }
        targetPosition.z = z;

        Vector3 newTargetPosition = targetPosition;
        if (smoothFollow)
        {
            // smoothingWeight is SmoothDamp's smooth time, about the time to reach the goal;
            // velocity is carried between calls through the ref argument.
            newTargetPosition = Vector3.SmoothDamp(target.position, targetPosition, ref velocity, smoothingWeight);
        }
        else
        {
            // Without smoothing, velocity holds the last jump, so if smoothing is switched on
            // later SmoothDamp starts from that value.
            velocity = newTargetPosition - target.position;
        }
        target.position = newTargetPosition;
    }

    /// <summary>
    /// In edit mode with executeInEditMode, the target is defaulted and the lookup is attempted
    /// before following; in play mode it follows only when followWhen is Update and
    /// executeInGameMode is set.
    /// </summary>
    private void Update()
    {
        if (executeInEditMode && !Application.isPlaying)
        {
            if (target == null)
            {
                target = transform;
            }
            SetFollowObject();
        }
        else if (!executeInGameMode || !Application.isPlaying || followWhen != FollowWhen.Update)
        {
            return;
        }

        // Stops edit-mode runs without executeInEditMode; play mode always passes this check.
        if (!executeInEditMode && !Application.isPlaying)
        {
            return;
        }

        Follow();
    }

    private void LateUpdate()
    {
        // Unlike the other callbacks, play mode is not required here, so with executeInEditMode
        // this also follows in the editor.
        if (!executeInGameMode || (followWhen != FollowWhen.LateUpdate && followWhen != FollowWhen.LateFixedUpdate))
        {
            return;
        }
        if (!executeInEditMode && !Application.isPlaying)
        {
            return;
        }

        if (followWhen == FollowWhen.LateFixedUpdate)
        {
            // One follow per physics step since the last LateUpdate, e.g. two FixedUpdates before
            // a frame give two follows, and zero steps give none.
            for (int i = 0; i < lateFixedUpdate; i++)
            {
                Follow();
            }
            lateFixedUpdate = 0;
        }
        else
        {
            Follow();
        }
    }
}
