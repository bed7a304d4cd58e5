/*
 * Registers a vector line for visibility handling and draws it once at setup. No visibility
 * callbacks are defined here, so this component never changes the line's active flag. OnDestroy
 * unregisters the index and destroys the line, and a flag keeps that teardown to a single run.
 */
using UnityEngine;
using Vectrosity;

[AddComponentMenu("Vectrosity/VisibilityControlAlways")]

/// Attach to a GameObject to make a vector line always draw when the GameObject becomes visible, and never draw when invisible.
/// Unlike VisibilityControl, the a vector line will never disable like it does in VisibilityControl.
/// Use this script if there is no component attached that will make a vector line active.

public class VisibilityControlAlways : MonoBehaviour {
	
	RefInt m_objectNumber;
	VectorLine vectorLine;
	bool destroyed = false;
	
	public RefInt objectNumber { get { return m_objectNumber; } }
	
	public void Setup (VectorLine line)
	{
		VectorManager.VisibilitySetup (transform, line, out m_objectNumber);
		// Draws the line immediately with the index that the registration call just filled in.
		VectorManager.DrawArrayLine2(m_objectNumber.i);
		vectorLine = line;
	}
	
	void OnDestroy ()
	{
		if (destroyed) return;
		destroyed = true;
		VectorManager.VisibilityRemove (m_objectNumber.i);
		Vector.DestroyLine (ref vectorLine);
	}
}
