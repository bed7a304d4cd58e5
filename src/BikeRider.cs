/*
 * Ties a bike to its rider. In the editor, Update points the position and rotation followers at
 * the rider. In play mode, Awake adds this object to the rider's Health kill listeners. OnKill
 * then disables the listed behaviours, lets the bike fall under physics with a hop and a spin,
 * starts blinking and disables its Health.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BikeRider : MonoBehaviour
{
    public GameObject rider;
    public FollowRotationXYZ followRotation;
    public FollowXYZ followPosition;
    public MonoBehaviour[] disableBehaviours;
    public Rigidbody rigidbodyNode;
    public BlinkerParameters blinkerParameters;
    public AudioSource audioSource;
    public Transform audioEnabledHack;

    Health health;

    void Awake()
    {
        // ExecuteInEditMode makes Awake run in the editor as well, and the play-mode setup is
        // skipped there.
        if (!Application.isPlaying)
            return;
        if (rider == null || followPosition == null || followRotation == null)
        {
            enabled = false;
            return;
        }

        Health riderHealth = rider.GetComponent<Health>();
        if (riderHealth != null)
        {
            // The array is copied into a list and rebuilt, so this object is appended and the
            // existing listeners are kept.
            List<GameObject> newKillListeners = new List<GameObject>();
            var killListeners = riderHealth.killListeners;
            if (killListeners != null && killListeners.Length > 0)
                newKillListeners.AddRange(killListeners);
            newKillListeners.Add(this.gameObject);
            riderHealth.killListeners = newKillListeners.ToArray();
        }

        health = GetComponent<Health>();
    }

    void Update()
    {
        if (rider == null || followPosition == null || followRotation == null)
            return;
        if (audioSource != null && audioEnabledHack != null)
        {
            // The audio source is on only while the x of the marker's local position is above 0.5.
            audioSource.enabled = audioEnabledHack.localPosition.x > 0.5f;
        }
        if (!Application.isPlaying)
        {
            followPosition.target = rider.transform;
            followRotation.target = rider.transform;
        }
    }

    void OnKill(bool gameOver)
    {
        if (disableBehaviours != null && disableBehaviours.Length > 0)
        {
            for (int i = 0; i < disableBehaviours.Length; i++)
                disableBehaviours[i].enabled = false;
        }
        if (rigidbodyNode != null)
        {
            rigidbodyNode.isKinematic = false;
            // VelocityChange ignores mass: 0.5 upward speed and a -20 spin about the local x axis.
            rigidbodyNode.AddForce(new Vector3(0, 0.5f, 0), ForceMode.VelocityChange);
            rigidbodyNode.AddRelativeTorque(new Vector3(-20, 0, 0), ForceMode.VelocityChange);
        }
        if (blinkerParameters != null)
        {
            blinkerParameters.StartBlink();
        }
        if (health != null)
        {
            health.enabled = false;
        }
    }
}
