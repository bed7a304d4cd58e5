/*
 * Float version of StatCounter: floatValue is shown as text, and FastDigits shows it rounded up to
 * an int. It has the same infinity mode and level-load reset.
 */
using System;
using UnityEngine;

public class StatCounterFloat : MonoBehaviour {
	
	public string statName = string.Empty;
	
	public TextMesh hudElement;
	
	public bool resetOnLevelLoad = true;
	
	public FastDigits fastDigits;
	
	private bool infinity = false;
	private float floatValue = 0;

	void Awake()
	{
		SetHudText();
	}

	void OnLevelWasLoaded(int levelIndex)
	{
		if( resetOnLevelLoad )
		{
			floatValue = 0;
			SetHudText();
		}
	}
	
	void SetHudText()
	{
		if( hudElement != null )
		{
			if( infinity )
			{
				hudElement.text = "inf";
			}
			else
			{
				hudElement.text = floatValue.ToString();
			}
		}
		
		if( fastDigits && !infinity )
		{
			// FastDigits gets Count, the value rounded up: 2.1 shows 3, and -0.5 shows 0.
			fastDigits.SetDigits(this.Count);
		}
	}
	
	/// <summary>
	/// Stores the value without redrawing; the text and digits catch up on the next setter.
	/// </summary>
	public void SetCountIgnoreText(float value)
	{
		// Allows change without updating the text for performance reasons.
		floatValue = value;
	}
	
	public bool Infinity
	{
		get
		{
			return infinity;
		}
		set
		{
			infinity = value;
			SetHudText();
		}
	}
	
	public float Value
	{
		get
		{
			if( infinity )
			{
				// Infinite reads as float.MaxValue through Value and as int.MaxValue through
				// Count.
				return float.MaxValue;
			}
			else
			{
				return floatValue;
			}
		}
		set
		{
			floatValue = value;
			SetHudText();
		}
	}
	
	public int Count
	{
		get
		{
			if( infinity )
			{
				return int.MaxValue;
			}
			else
			{
				return Mathf.CeilToInt( floatValue );
			}
		}
		// Setting Count stores the int as the float value, which drops any fraction.
		set
		{
			floatValue = value;
			SetHudText();
		}
	}
	
	public void Increment()
	{
		this.Value = floatValue + 1f;
	}
	
	public void Decrement()
	{
		this.Value = floatValue - 1;
	}
	
	public void AddCount( float addition )
	{
		this.Value = floatValue + addition;
	}
}
