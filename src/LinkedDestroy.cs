using UnityEngine;

/// <summary>
/// Linked destroy takes a list of gameobjects and destroys them when this object is destroyed.
/// </summary>
public class LinkedDestroy : MonoBehaviour
{
	
	/// <summary>
	/// List of GameObjects for destruction.
	/// </summary>
	public GameObject[] objectsToDestroy;
	
	void OnDestroy()
	{
		if(objectsToDestroy == null)
			return;
		
		for(int i = 0; i < objectsToDestroy.Length; ++i)
		{
			GameObject go = objectsToDestroy[i];

			if(go == null)
				continue;

			Destroy(go);
		}
	}
}
