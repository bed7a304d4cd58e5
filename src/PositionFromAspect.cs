/*
 * Sets this object's local position from the camera's aspect ratio, evaluating one curve per axis
 * and leaving an axis unchanged when its curve is null. Start and every LateUpdate call SetValues,
 * in edit mode too, but it only recomputes when the aspect moves more than 0.01 from the last
 * applied value. In an iPhone player build it disables itself after the first application.
 */
using UnityEngine;
[ExecuteInEditMode]
public class PositionFromAspect : MonoBehaviour
{
    public AnimationCurve aspectToX;
    public AnimationCurve aspectToY;
    public AnimationCurve aspectToZ;
    private float lastAspect;
    public Camera overrideCamera;
    private bool valuesSet;

    public void SetValues()
    {
        // Falls back to Camera.main and stores it, so later calls keep using that camera.
        if (overrideCamera == null)
        {
            overrideCamera = Camera.main;
        }
        if (overrideCamera == null)
        {
            return;
        }
        // Skips when the aspect is within 0.01 of the last applied one, e.g. last 1.77 and current
        // 1.775.
        if (valuesSet && lastAspect <= overrideCamera.aspect + 0.01f && lastAspect >= overrideCamera.aspect - 0.01f)
        {
            return;
        }
        valuesSet = true;
        lastAspect = overrideCamera.aspect;

        Vector3 newSP = transform.localPosition;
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
        transform.localPosition = newSP;
        if (Application.isPlaying && !Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer)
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
