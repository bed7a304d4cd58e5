/*
 * Scrolls a texture offset on the target renderer's shared material, so every renderer using that
 * material moves with it. Each axis takes time times its scale, modulo its wrap time, and lerps
 * between its min and max.
 */
using UnityEngine;

public class DriveUVWithTime : MonoBehaviour
{
	public bool realTime = false;

	private Vector2 uvs = Vector2.zero;

	public Renderer targetRenderer;

	public string propertyName = "_MainTex";

	public float xTimeScale = 1.0f;

	public float xWrapTime = 1.0f;

	public float xMin = 0.0f;

	public float xMax = 1.0f;

	public float yTimeScale = 1.0f;

	public float yWrapTime = 1.0f;

	public float yMin = 0.0f;

	public float yMax = 1.0f;

	private void Awake()
	{
		if (targetRenderer == null)
		{
			targetRenderer = renderer;
		}
	}

	private void Update()
	{
		// An empty property name or a missing renderer turns the component off for good rather
		// than checking every frame.
		if (targetRenderer == null || propertyName == string.Empty)
		{
			enabled = false;
			return;
		}
		
		float currentTime = Time.time;
		
		if (realTime)
		{
			currentTime = Time.realtimeSinceStartup;
		}
		
		// Example: time 2.5, scale 1 and wrap 1 give a step of 0.5, and a lerp from 0 to 1 gives
		// an offset of 0.5. Mathf.Lerp clamps the step to 0..1, so with a wrap time above 1 the
		// offset stays at max for the rest of each cycle.
		float xStep = (currentTime * xTimeScale) % xWrapTime;
		float yStep = (currentTime * yTimeScale) % yWrapTime;
		
		uvs.x = Mathf.Lerp(xMin, xMax, xStep);
		uvs.y = Mathf.Lerp(yMin, yMax, yStep);
		
		targetRenderer.sharedMaterial.SetTextureOffset(propertyName, uvs);
	}
}
