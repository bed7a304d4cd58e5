/*
 * Sets this object's local rotation from the camera's aspect ratio, evaluating one curve per axis
 * to give Euler angles in degrees; an axis with a null curve keeps its current angle. Start and
 * every LateUpdate call SetValues, in edit mode as well, and it recomputes only after the aspect
 * moves more than 0.01 from the last applied one. In an iPhone player build with autoDisable set,
 * it turns itself off after the first application.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotationFromAspect : MonoBehaviour
{
    public AnimationCurve aspectToX;
    public AnimationCurve aspectToY;
    public AnimationCurve aspectToZ;
    public bool autoDisable = true;
    private float lastAspect;
    public Camera overrideCamera;
    private bool valuesSet;

    public void SetValues()
    {
        if (overrideCamera == null)
        {
            overrideCamera = Camera.main;
        }
        if (overrideCamera == null)
        {
            return;
        }
        // Skips when the aspect is within 0.01 of the last applied value, e.g. last 1.33 and
        // current 1.335.
        if (valuesSet && lastAspect <= overrideCamera.aspect + 0.01f && lastAspect >= overrideCamera.aspect - 0.01f)
        {
            return;
        }
        valuesSet = true;
        lastAspect = overrideCamera.aspect;

        // Axes without a curve keep the angle as eulerAngles reports it, in the 0 to 360 range.
        Vector3 newSP = transform.localRotation.eulerAngles;
        if (aspectToX != null)
        {
            newSP.x = aspectToX.Evaluate(lastAspect);
        }
        if (aspectToY != null)
        {
            newSP.y = aspectToY.Evaluate(lastAspect);
        }
        if (aspectToZ != null)
        {
            newSP.z = aspectToZ.Evaluate(lastAspect);
        }
        Quaternion newRotation = Quaternion.identity;
        newRotation.eulerAngles = newSP;
        transform.localRotation = newRotation;
        if (Application.isPlaying && !Application.isEditor && autoDisable && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            this.enabled = false;
        }

    }

    private void Start()
    {
        SetValues();

    }


    private void LateUpdate()
    {
        SetValues();
    }
}
