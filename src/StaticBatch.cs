using UnityEngine;

public class StaticBatch : MonoBehaviour {

    public bool activated = true;

    public void Awake() {
        InitialisationController.RegisterPostLoadMessageObject2(OnPostLoad);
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
