/*
 * Detaches a helmet from its wearer. PutOn makes its rigidbody kinematic. FlyOff either swaps the
 * helmet for an override effect, or moves it under the dynamic bin, enables physics, starts
 * blinking and applies its initial velocity. It then reports an achievement when an ID is set.
 */
using UnityEngine;

//! @cond
public class Helmet : MonoBehaviour
{
	public string flyOffAchievementID = string.Empty;
	public string attachNodeName;//just for ease of reading
	private BlinkerParameters blinkerParameters;
	private InitialVelocity initialVelocity;
	public GameObject overrideFlyOffEffect;
	private Transform dynamicBin;

	void Awake()
	{
		blinkerParameters = GetComponent<BlinkerParameters>();
		initialVelocity = GetComponent<InitialVelocity>();
		dynamicBin = DynamicBin.GetInstance().transform;
	}

	public void PutOn()
	{
		if (rigidbody != null)
		{
			rigidbody.isKinematic = true;
		}
	}

	//play fly off effect
	public void FlyOff()
	{
		if (overrideFlyOffEffect != null)
		{
			// The replacement takes this helmet's position and rotation, and this object is
			// destroyed.
			GameObject helmet = Instantiate(overrideFlyOffEffect, transform.position, transform.rotation) as GameObject;
			helmet.transform.parent = dynamicBin;
			Destroy(gameObject);
		}
		else
		{
			transform.parent = dynamicBin;

			if (rigidbody != null)
			{
				rigidbody.isKinematic = false;
			}
			blinkerParameters.StartBlink();

			initialVelocity.SetVelocity();
		}
		if (flyOffAchievementID != string.Empty)
		{
			InGameAchievementManager.ReportAchievement(flyOffAchievementID, 1);
		}
	}
}
//! @endcond
