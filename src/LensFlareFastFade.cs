/*
 * Hides a lens flare by turning its colour black when its transform lies outside the main camera's
 * view plus a margin, or when something on rayMask lies between the camera and the flare;
 * otherwise it restores the colour read in Awake. Without a LensFlare on this object the component
 * disables itself.
 */
using UnityEngine;

public class LensFlareFastFade : MonoBehaviour
{
    public LayerMask rayMask;
    public float screenBuffer = 0.2f;
    public Transform lensFlareTransform;

    private LensFlare lensFlare;
    private Color defaultColour = Color.white;
    private Camera gameCam;

    private void Awake()
    {
        lensFlare = gameObject.GetComponent<LensFlare>();
        if (lensFlare == null)
        {
            enabled = false;
        }
        else
        {
            defaultColour = lensFlare.color;
        }
    }

    private void Update()
    {
        // Camera.main is fetched every frame so a camera change is picked up; with no main camera
        // the flare colour is left unchanged.
        gameCam = Camera.main;
        if (gameCam == null)
        {
            return;
        }

        Vector3 offset = lensFlareTransform.position - gameCam.transform.position;
        float distanceToFlare = offset.magnitude;
        Vector3 screenSpace = gameCam.WorldToViewportPoint(lensFlareTransform.position);

        // Viewport coordinates run 0 to 1 across the screen; screenBuffer widens the band, e.g.
        // 0.2 accepts x from -0.2 to 1.2.
        if (screenSpace.x > 1f + screenBuffer || screenSpace.x < -screenBuffer || screenSpace.y < -screenBuffer || screenSpace.y > 1 + screenBuffer)
        {
            lensFlare.color = Color.black;
        }
        else if (Physics.Raycast(gameCam.transform.position, offset.normalized, distanceToFlare, rayMask.value))
        {
            lensFlare.color = Color.black;
        }
        else
        {
            lensFlare.color = defaultColour;
        }

    }


}
