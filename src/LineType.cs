/*
 * Declares two line types, with Continuous as 0 and the default.
 */
using UnityEngine;
/// <summary>
/// Line type.
/// </summary>
public enum LineType
{
	Continuous,
	Discrete
}
