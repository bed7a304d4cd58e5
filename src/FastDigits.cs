using System.Collections.Generic;
using UnityEngine;

public class FastDigits : MonoBehaviour
{
	public enum DigitAlignment
	{
		Left,
		Right
	}

	public FastDigit[] digits;

	public DigitAlignment alignment = DigitAlignment.Right;

	private List<int> places;

	public bool resetOnLevelLoad = true;

	public bool displayLeadingZeros;

	private int count;

	private bool initialised;

	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
			SetDigits(count);
		}
	}

	private void OnLevelWasLoaded(int levelIndex)
	{
		if (resetOnLevelLoad)
		{
			Count = 0;
		}
	}

	private void Initialise()
	{
		if (initialised)
		{
			return;
		}
		initialised = true;
		if (digits == null || digits.Length == 0)
		{
			base.enabled = false;
			return;
		}
		places = new List<int>(digits.Length);
		for (int i = 0; i < digits.Length; i++)
		{
			places.Add(0);
		}
		Count = 0;
	}

	private void Awake()
	{
		Initialise();
	}

	private void Start()
	{
		Count = 0;
	}

	public void SetDigits(int displayTotal)
	{
		Initialise();
		int num = displayTotal;
		int i = 0;
		for (int count = places.Count; i < count; i++)
		{
			places[i] = num % 10;
			num /= 10;
		}
		if (alignment == DigitAlignment.Right)
		{
			bool flag = false;
			for (int num2 = places.Count - 1; num2 >= 0; num2--)
			{
				if (displayLeadingZeros)
				{
					flag = true;
				}
				if (num2 == 0)
				{
					flag = true;
				}
				if (places[num2] > 0)
				{
					flag = true;
				}
				if (flag)
				{
					digits[num2].DisplayNumber = places[num2];
				}
				else if (!displayLeadingZeros)
				{
					digits[num2].Hide();
				}
			}
			return;
		}
		int j = 0;
		for (int count2 = places.Count; j < count2; j++)
		{
			digits[j].Hide();
		}
		bool flag2 = true;
		int num3 = places.Count - 1;
		for (int k = places.Count - 1; k >= 0; k--)
		{
			int num4 = places[k];
			if (num4 == 0 && flag2)
			{
				continue;
			}
			flag2 = false;
			digits[num3].DisplayNumber = places[k];
			num3--;
		}
		if (flag2)
		{
			digits[num3].DisplayNumber = 0;
		}
	}
}
