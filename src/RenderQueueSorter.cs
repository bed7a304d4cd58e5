/*
 * On Awake, gives every non-null material in each group that group's render queue, then removes
 * this component. Materials are shared assets, so the new queue affects every renderer using them
 * for the rest of the run. When the static queuesSet is true, an instance removes itself without
 * touching any material.
 */
using UnityEngine;

public class RenderQueueSorter : MonoBehaviour
{
    [System.Serializable]
    public class QueueGroup
    {
	    public int queue;
        public Material[] materials;
    }

    public QueueGroup[] queueGroups;

    private static bool queuesSet = false;

    void Awake()
    {
        if (queuesSet)
        {
            Destroy(this);
            return;
        }

        for (int i = 0; i < queueGroups.Length;i++ )
        {
            QueueGroup queueGroup = queueGroups[i];
            for (int j = 0;j < queueGroup.materials.Length;j++)
            {
                if (queueGroup.materials[j] != null)
                {
                    queueGroup.materials[j].renderQueue = queueGroup.queue;
                }
            }
        }

        Destroy(this);
    }
}
