/*
 * Adds a depth-first search by name to Transform that returns the first matching descendant, or
 * null when none matches.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform FindChildRecursive(this Transform transform, string searchName)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            
            if (child.name == searchName)
                return child;
            
            // Searching this child's whole subtree before the next sibling lets a deep match under
            // an earlier child win over a later direct child.
            Transform search = child.FindChildRecursive(searchName);
            if (search != null)
                return search;
        }
        return null;
    }
}
