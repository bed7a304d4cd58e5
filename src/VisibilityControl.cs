/*
 * Ties a vector line's active state to whether this object is on screen. Setup registers the
 * transform and line with VectorManager, optionally builds a bounds mesh first, and receives the
 * index that the later calls use. It must run before the visibility callbacks, which use the
 * stored line and index.
 */
using UnityEngine;
using Vectrosity;

[AddComponentMenu("Vectrosity/VisibilityControl")]

/// Make atached GameObject enable or disable a vector line when the GameObject becomes visible or invisible.
/// This script automatically attaches itself to this GameObject.

public class VisibilityControl : MonoBehaviour {
		
	RefInt m_objectNumber;
	VectorLine vectorLine;
	/// <summary>
	/// Guards teardown so it runs once.
	/// </summary>
	bool destroyed = false;
	
	public RefInt objectNumber { get { return m_objectNumber; } }
	
	public void Setup (VectorLine line, bool makeBounds)
	{
		if (makeBounds) {
			VectorManager.SetupBoundsMesh (gameObject, line);
		}
		VectorManager.VisibilitySetup (transform, line, out m_objectNumber);
		vectorLine = line;
	}
	
	void OnBecameVisible ()
	{
		vectorLine.active = true;
		// Redraws the line straight away by its registered index, so it does not appear stale when
		// it comes back into view.
		VectorManager.DrawArrayLine2(m_objectNumber.i);
	}
	
	void OnBecameInvisible ()
	{
		vectorLine.active = false;
	}
	
	void OnDestroy ()
	{
		// Returns early on a repeat call, so the index is never removed twice.
		if (destroyed) return;
		destroyed = true;
		VectorManager.VisibilityRemove (m_objectNumber.i);
		Vector.DestroyLine (ref vectorLine);
	}
	
}
