/*
 * Puts the attached rigidbody to sleep at start, then disables itself.
 */
using UnityEngine;

public class SleepOnStart : MonoBehaviour
{
    void Start()
    {
        if(this.rigidbody != null)
        {
            this.rigidbody.Sleep();
            this.enabled = false;
        }
    }
}
