/*
 * On pickup, makes the HUD button cached under childName enter its in-use state through UseItem,
 * without spending store stock. The button component is fetched again on each enable.
 */
using UnityEngine;

public class ConsumableItemTrigger : MonoBehaviour
{
	public string childName;

	private ConsumableItemHUDButton hudButton;

	private GameObject child;
	
	private void Awake()
	{
		child = CachedUniqueTagObjectMap.GetObject(childName);
		hudButton = child.GetComponent<ConsumableItemHUDButton>();
	}

	private void OnEnable()
	{
		if (child != null)
		{
			hudButton = child.GetComponent<ConsumableItemHUDButton>();
		}
	}
	
	private void OnPickedUp()
	{
		if (hudButton == null)
		{
			Awake();
		}

		hudButton.SendMessage("UseItem", SendMessageOptions.DontRequireReceiver);
	}
}
