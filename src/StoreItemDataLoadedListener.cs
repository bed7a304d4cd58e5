/*
 * A component that carries only one public boolean flag, which is true by default.
 */
using UnityEngine;

public class StoreItemDataLoadedListener : MonoBehaviour 
{
	public bool removeMe = true;
}
