/*
 * Shows on the HUD the medals the player can still earn in the level: the first count medal
 * renderers are shown, the rest hidden.
 */
using UnityEngine;

public class SetMadelsShow : MonoBehaviour
{
	public Renderer[] medalRenderers;

	private static SetMadelsShow setMadelsShowInstance;

	public static SetMadelsShow GetInstance()
	{
		return setMadelsShowInstance;
	}

	void Awake()
	{
		setMadelsShowInstance = this;
	}

	public void SetMadelsCounts(int count)
	{
		for (int i = 0; i < medalRenderers.Length; i++)
		{
			medalRenderers[i].enabled = i < count;
		}
	}
}
