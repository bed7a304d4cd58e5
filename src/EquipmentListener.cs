/*
 * Component holding only a removeME flag, which defaults to true.
 */
using UnityEngine;

public class EquipmentListener : MonoBehaviour
{
	public bool removeME = true;
}
