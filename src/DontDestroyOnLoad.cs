/*
 * Keeps its GameObject across scene loads and destroys it in the first Update that finds it has no
 * children.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	private bool destroyWhenChildrenAreDead = true;

	private void Start()
	{
		Object.DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		if (destroyWhenChildrenAreDead)
		{
			if (transform.childCount == 0)
			{
				Object.Destroy(gameObject);
			}
		}
	}
}
