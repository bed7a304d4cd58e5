/*
 * Runs StaticBatchingUtility.Combine on this object's hierarchy when the late post-load message
 * arrives, if activated is set.
 */
using UnityEngine;

public class StaticBatch : MonoBehaviour {

    public bool activated = true;

    public void Awake() {
        InitialisationController.RegisterLatePostLoadMessageObject(OnPostLoad);
    }

    public void OnDestroy() {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }

    public void OnPostLoad()
    {
        if (activated) {
            StaticBatchingUtility.Combine(gameObject);
        }
    }
}
