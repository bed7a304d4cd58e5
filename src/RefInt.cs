/*
 * Wraps an int in a class so holders share one value.
 */
using UnityEngine;

public class RefInt {
	
	public int i;
	
	public RefInt(int value)
	{
		i = value;
	}
}
