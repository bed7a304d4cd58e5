/*
 * Keeps at most one current trail object, taken from the object pool and parented under
 * trailParent, which defaults to this transform. Starting a trail first ends the current one.
 * Ending moves the trail under the DynamicBin instance, recycles it after the longer of its
 * RecycleObject delay and the TrailRenderer time so the trail can fade, and sends it OnEndTrail.
 * KillTrail recycles it immediately without the message.
 */
using UnityEngine;

public class TrailManager : MonoBehaviour
{
    public GameObject trailPrefab;
    public Transform trailParent;
    private TrailRenderer trailRenderer;
    private GameObject currentTrail;

    public TrailRenderer TrailRenderer
    {
        get
        {
            return trailRenderer;
        }
    }

    private void Awake()
    {
        if (trailParent == null)
        {
            trailParent = transform;
        }
    }

    public bool HasTrail()
    {
        return currentTrail != null;
    }

    public GameObject StartNewTrail(Vector3 position, Quaternion rotation)
    {
        // A disabled manager starts nothing and returns null, leaving any current trail running.
        if (!this.enabled)
        {
            return null;
        }
        EndTrail();
        currentTrail = ObjectPoolManager.InstantiatePooled(trailPrefab, position, rotation);
        currentTrail.transform.parent = trailParent;
        trailRenderer = currentTrail.GetComponent<TrailRenderer>();
        return currentTrail;
    }

    public GameObject StartNewTrail()
    {
        return StartNewTrail(trailParent.position, trailParent.rotation);
    }

    public void EndTrail()
    {
        if (currentTrail != null)
        {
            // Reparented away from trailParent, so later movement of the parent no longer drags
            // the finished trail.
            currentTrail.transform.parent = (DynamicBin.GetInstance()).transform;
            RecycleObject availRecycleObject = currentTrail.GetComponent<RecycleObject>();
            if (availRecycleObject != null)
            {
                float delay = availRecycleObject.GetDelayLongest();
                if (trailRenderer != null)
                {
                    // E.g. a recycle delay of 1 s and a trail time of 2.5 s recycle after 2.5 s.
                    delay = Mathf.Max(delay, trailRenderer.time);
                }
                availRecycleObject.RecycleInSeconds(delay);
            }

            currentTrail.SendMessage("OnEndTrail", SendMessageOptions.DontRequireReceiver);

            currentTrail = null;
            trailRenderer = null;
        }
    }

    public void KillTrail()
    {
        if (currentTrail != null)
        {
            currentTrail.transform.parent = (DynamicBin.GetInstance()).transform;
            RecycleObject availRecycleObject = currentTrail.GetComponent<RecycleObject>();
            if (availRecycleObject != null)
            {
                availRecycleObject.RecycleInSeconds(0);
            }
            currentTrail = null;
            trailRenderer = null;
        }
    }
}
