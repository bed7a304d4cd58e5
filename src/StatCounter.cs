/*
 * Integer counter that is drawn to a TextMesh and an optional FastDigits whenever it changes
 * through Count or its helpers, with an infinity mode shown as inf. It can reset to zero on each
 * level load.
 */
using UnityEngine;

public class StatCounter : MonoBehaviour {
	
	public string statName = string.Empty;
	
	public TextMesh hudElement;
	
	public bool resetOnLevelLoad = true;
	
	public StatisticsManager.StatID statID;
	
	public FastDigits fastDigits;
	
	private bool infinity = false;
	private int count = 0;

	void Awake()
	{
		SetHudText();
	}

	void OnLevelWasLoaded(int levelIndex)
	{
		if( resetOnLevelLoad )
		{
			count = 0;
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
				hudElement.text = count.ToString();
			}
		}
		
		// FastDigits is not updated while infinite, so it keeps the last digits shown.
		if( fastDigits && !infinity )
		{
			fastDigits.SetDigits(count);
		}
	}
	
	/// <summary>
	/// The display stays stale until a later setter or a level reset redraws it.
	/// </summary>
	public void SetCountIgnoreText(int value)
	{
		// Allows change without updating the text for performance reasons.
		count = value;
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
	
	public int Count
	{
		get
		{
			if( infinity )
			{
				// Infinite reads as int.MaxValue, while the stored count underneath stays
				// unchanged.
				return int.MaxValue;
			}
			else
			{
				return count;
			}
		}
		set
		{
			count = value;
			SetHudText();
		}
	}
	
	public void Increment()
	{
		// Works on the stored count, so the count still changes while infinity is on.
		this.Count = count + 1;
	}
	
	public void Decrement()
	{
		this.Count = count - 1;
	}
	
	public void AddCount( int addition )
	{
		this.Count = count + addition;
	}
	
	public void SetCount( int newCount )
	{
		this.Count = newCount;
	}
}
