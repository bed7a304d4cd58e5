/*
 * Makes a set of renderers blink by copying the enabled state of targetsEnabled onto each of them
 * every frame. Initialise adds each target's child renderers, enlarges the animation's local
 * bounds and applies the state once. Disable zeroes the bounds and returns the object to the pool.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
    public Renderer targetsEnabled;
    public Renderer[] targets;
    public bool blinkChildren = true;

    public void Initialise()
    {
        var targetsWithChildren = new System.Collections.Generic.List<Renderer>();
        for (int i = 0; i < targets.Length; ++i)
        {
            var target = targets[i];
            if (target != null)
                targetsWithChildren.Add(target);
        }
        // GetComponentsInChildren also returns the target's own renderer, so targets can be listed
        // twice. Setting enabled twice is harmless.
        if (blinkChildren)
        {
            for (int i = 0; i < targets.Length; ++i)
            {
                var target = targets[i];
                if (target != null)
                    targetsWithChildren.AddRange(target.gameObject.GetComponentsInChildren<Renderer>());
            }
        }
        targets = targetsWithChildren.ToArray();
        // The 10000-unit bounds keep the animation inside the view for bounds-based culling.
        animation.localBounds = fakeBounds;
        Update();
    }

    void OnEndOfLevelAutoPool()
    {
        // Pending invokes are cancelled before pooling, so none of them fire on the reused
        // instance.
        CancelInvoke();
        Disable();
    }

    public void Update()
    {
        if (targets == null || targets.Length == 0)
            return;
        for (int i = 0; i < targets.Length; ++i)
        {
            var target = targets[i];
            if (target != null)
                target.enabled = targetsEnabled.enabled;
        }
    }

    public void Disable()
    {
        animation.localBounds = noBounds;
        ObjectPoolManager.DestroyPooled(gameObject);
    }

    static Bounds fakeBounds = new Bounds(Vector3.zero, new Vector3(10000f, 10000f, 10000f));
    static Bounds noBounds = new Bounds(Vector3.zero, Vector3.zero);
}
