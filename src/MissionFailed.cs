/*
 * Shows the failure tip, adding both hostage texts only when the failure came from killing a
 * hostage.
 */
using UnityEngine;

public class MissionFailed : MonoBehaviour
{
	public GameObject tip;
	public GameObject killedText;
	public GameObject fireText;
	

	void Start()
	{
		FailReasons reason = UIMenuManager.failedReason;
		if (reason == FailReasons.KilledHostage)
		{

			tip.SetActive(true);
			killedText.SetActive(true);
			fireText.SetActive(true);
			// Resets the reason so a later failure does not repeat the hostage texts.
			UIMenuManager.failedReason = FailReasons.Normal;
		}
		else
		{

			tip.SetActive(true);
			killedText.SetActive(false);
			fireText.SetActive(false);
		}
	}
	
}
