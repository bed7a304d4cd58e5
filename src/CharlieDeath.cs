/*
 * Handles an enemy's death. On OnKill it detaches and relayers the body, pops it upward and counts
 * the kill. For dramatic deaths that happen on screen, it also slows time and moves or focuses the
 * camera, and then it disables the listed scripts. After death it keeps counting bullet hits on
 * the body and the whole units the body travels, and reports the distance when the component is
 * disabled. The scene objects it needs are looked up once in Awake.
 */
using UnityEngine;

public class CharlieDeath : MonoBehaviour
{
    public Rigidbody rigidbodyNode;
    public float upForce;
    public GameObject[] layerChangeObjects;
    public LayerMask deathLayer;
    public Behaviour[] deactivateScripts;
    StatCounter bodyCounter;

    public bool dramaticDeath;
    public float dramaticSlowTime = 0.13f;
    public float timeScaleTarget = 0.35f;
    public float timeScaleBlendTime = 0.2f;
    public AnimationClip dramaticCameraAnimation;
    private TempFocus cameraTempFocus;
    private Camera cam;
    private Animation cameraAnimation;
    private SlowTimeController slowTimeController;

    public bool nullParentOnDeath = false;

    bool dead = false;
    Transform deathBodyTransform;

    private float totalDamage;
    private Vector3 lastDeathLocation = Vector3.zero;
    private int distanceTravedSinceDeath = 0;

    void Awake()
    {
        // Objects with these tags must exist when this wakes, because the results are used
        // directly.
        bodyCounter = CachedUniqueTagObjectMap.GetObject("BodyCounter").GetComponent<StatCounter>();
        cam = CachedUniqueTagObjectMap.GetObject("MainCamera").camera;
        cameraAnimation = CachedUniqueTagObjectMap.GetObject("CameraMovement").animation;
        cameraTempFocus = CachedUniqueTagObjectMap.GetObject("TempFocus").GetComponent<TempFocus>();
        slowTimeController = SlowTimeController.GetInstance();
    }

    void OnDamaged(Health.OnDamagedParameters parameters)
    {
        // Only hits after death count. Each bullet hit adds one and reports the running total.
        if (dead)
        {
            if (parameters.damageType == Health.DamageType.Bullet)
            {
                totalDamage++;

                InGameAchievementManager.ReportAchievement("leaded", totalDamage);
            }
        }
    }

    void OnKill(bool gameOver)
    {
        if (nullParentOnDeath)
            transform.parent = null;
        foreach (GameObject g in layerChangeObjects)
        {
            // Uses the first layer in deathLayer, so the mask must name at least one layer.
            g.layer = LayerMaskUtility.MaskToIndcies(deathLayer)[0];
        }
        if (rigidbodyNode != null)
        {
            // VelocityChange ignores mass, so every body gets the same upward kick.
            if (rigidbodyNode.isKinematic == false)
                rigidbodyNode.AddForce(transform.up * upForce, ForceMode.VelocityChange);
        }
        
        bodyCounter.Increment();

        GetRankfromFW.killnums++;
        dead = true;
        deathBodyTransform = transform;
        // Distance is measured on the rigidbody's transform when there is one, since that is the
        // part that moves.
        if (rigidbodyNode != null)
            deathBodyTransform = rigidbodyNode.transform;

        distanceTravedSinceDeath = 0;
        lastDeathLocation = deathBodyTransform.position;

        if (dramaticDeath)
        {
            Vector3 deathPosition = cam.WorldToViewportPoint(deathBodyTransform.position);
            float screenBorderPercent = 0;
            // With a zero border this means strictly inside the viewport, between 0 and 1 on both
            // axes. Off-screen deaths get no slow motion.
            if (deathPosition.x > screenBorderPercent && deathPosition.x < 1 - screenBorderPercent && deathPosition.y > screenBorderPercent && deathPosition.y < 1 - screenBorderPercent)
            {
                slowTimeController.SetTargetTimeScale(timeScaleTarget, timeScaleBlendTime);
                // Schedules the controller's SpeedTimeDefault to run dramaticSlowTime seconds
                // later.
                slowTimeController.Invoke("SpeedTimeDefault", dramaticSlowTime);
                if (dramaticCameraAnimation != null)
                {
                    cameraAnimation.CrossFade(dramaticCameraAnimation.name);
                }
                else
                {
                    cameraTempFocus.StartTempFocus(2, 0.4f, new GameObject[] { deathBodyTransform.gameObject });
                }
            }
        }

        foreach (Behaviour script in deactivateScripts)
        {
            script.enabled = false;
        }
    }

    void Update() 
    {
        if (dead)
        {
            // Each frame's distance is truncated, and the reference point moves only after a whole
            // unit, so slow movement still adds up. For example, 0.6 and then 1.2 units counts 1
            // and drops the 0.2 remainder.
            int distanceTravelled = (int)Vector3.Distance(lastDeathLocation, deathBodyTransform.position);
            distanceTravedSinceDeath += distanceTravelled;
            if (distanceTravelled > 0)
                lastDeathLocation = deathBodyTransform.position;
        }
    }

    void OnDisable()
    {
        if (dead)
        {
            // Reports the total distance only for an enemy that actually died.
            if (deathBodyTransform != null)
            {
                InGameAchievementManager.ReportAchievement("cannonball", distanceTravedSinceDeath);
            }
        }
    }
}
