/*
 * Warms every shader once, on the first LateUpdate, and then disables itself. `WarmAllShaders`
 * does nothing unless Android data stripping is enabled.
 */
using UnityEngine;

public class WarmShaders : MonoBehaviour 
{
	public static void WarmAllShaders()
	{
		if (DataStrippingSettings.androidDataStrippingEnabled)
		{
			Shader.WarmupAllShaders();
		}
	}
	
	// References
	private void LateUpdate()
	{
		WarmAllShaders();
		enabled = false;
	}
}
