/*
 * At Start, enables each listed script that is not null, then disables itself.
 */
using UnityEngine;

public class EnableScripts : MonoBehaviour
{
	public MonoBehaviour[] enableScripts;

	private void Start()
	{
		for (int i = 0; i < enableScripts.Length; i++)
		{
			if (enableScripts[i] != null)
			{
				enableScripts[i].enabled = true;
			}
		}
		base.enabled = false;
	}
}
