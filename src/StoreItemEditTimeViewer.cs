/*
 * Edit-mode component holding store item references; its Update does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StoreItemEditTimeViewer: MonoBehaviour {

	public StoreMenuItem menuItem;
	public StoreItem storeItem;
	public bool updateWithSelected = true;

	public void Update()
	{
	}
}
