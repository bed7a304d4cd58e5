/*
 * Extension helpers that walk a GameObject hierarchy. Upward searches look for components on the
 * object and then its ancestors, and downward recursion applies a layer or an active flag to a
 * whole subtree. Each helper recurses over Transform parents or children, so the depth of the
 * calls equals the depth of the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions {
	
	/// <summary>
	/// The get component in parents - exists in .NET 4.0 but not .NET 3.
	/// </summary>
	/// <param name="gameObject">
	/// Game object.
	/// </param>
	/// <typeparam name="T">
	/// The 1st type parameter.
	/// </typeparam>
    public static T GetComponentInParents<T>(this GameObject gameObject) where T:Component  {
		// The object itself is checked first, so the nearest match wins.
		T c = gameObject.GetComponent<T>();
		if(c != null) {
			return c;
		}
		
		if(gameObject.transform.parent != null) {
			return gameObject.transform.parent.gameObject.GetComponentInParents<T>();
		}
		
		return null;
	}
		
	/// <summary>
	/// The get component in parents - exists in .NET 4.0 but not .NET 3.
	/// </summary>
	/// <param name="gameObject">
	/// Game object.
	/// </param>
	/// <typeparam name="T">
	/// The 1st type parameter.
	/// </typeparam>
    public static T[] GetComponentsInParents<T>(this GameObject gameObject) where T:Component  {
		List<T> list = new List<T>();
		// Only the first component of type T on each object is taken, so the array holds at most
		// one per level, nearest first; with no match it is empty, never null.
		T c = gameObject.GetComponent<T>();
		if(c != null) {
			list.Add(c);
		}
		
		if(gameObject.transform.parent != null) {
			T[] cs = gameObject.transform.parent.gameObject.GetComponentsInParents<T>();
			if(cs!=null && cs.Length>0) {
				list.AddRange(cs);
			}
		}
		
		return list.ToArray();
	}
	
	/// <summary>
	/// The set layer recursively.
	/// </summary>
	/// <param name='gameObject'>
	/// Game object.
	/// </param>
	/// <param name='layer'>
	/// Layer.
	/// </param>
    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        SetLayerRecursively(gameObject.transform, layer);
    }

    public static void SetLayerRecursively(Transform transform, int layer)
    {
        transform.gameObject.layer = layer;
        // Depth-first with GetChild indexing, so no child array is built.
        for (int i = 0; i < transform.childCount; i++) {
            SetLayerRecursively(transform.GetChild(i), layer);
        }
    }
	
	/// <summary>
	/// Sets the active recursively and avoiding allocations (SetActiveRecursivelyNoAlloc)
	/// </summary>
	/// <param name='gameObject'>
	/// Game object root.
	/// </param>
	/// <param name='active'>
	/// Isactive flag.
	/// </param>
    public static void SetActiveRecursivelyNoAlloc(this GameObject gameObject, bool active)
    {
        SetActiveRecursivelyNoAlloc(gameObject.transform, active);
    }

    public static void SetActiveRecursivelyNoAlloc(Transform transform, bool active)
    {
        // Each object's own active flag is set, so children deactivated here stay inactive when
        // only the parent is later reactivated.
        transform.gameObject.SetActive(active);
        for (int i = 0; i < transform.childCount; i++) {
            SetActiveRecursivelyNoAlloc(transform.GetChild(i), active);
        }
    }
}
