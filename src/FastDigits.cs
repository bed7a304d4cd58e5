/*
 * Shows an integer across FastDigit slots, with digits[0] as the ones place. SetDigits splits the
 * number into base-10 places. Right alignment hides or shows leading zeros; left alignment packs
 * the significant digits into the highest-indexed slots. Initialise runs lazily, so Count can be
 * set before Awake.
 */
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

	/// <summary>
	/// When resetOnLevelLoad is set, each level load sets the count back to zero.
	/// </summary>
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
		int remaining = displayTotal;
		int i = 0;
		// Places beyond the slot count are dropped, so 1234 on three slots shows 234.
		for (int placeCount = places.Count; i < placeCount; i++)
		{
			places[i] = remaining % 10;
			remaining /= 10;
		}
		if (alignment == DigitAlignment.Right)
		{
			bool showDigit = false;
			// From the top place down, showDigit latches at the first nonzero digit so inner zeros
			// show, and the ones place always shows. For example, 70 gives places [0,7,0,0]: slots
			// 3 and 2 hide, slot 1 shows 7 and slot 0 shows 0.
			for (int place = places.Count - 1; place >= 0; place--)
			{
				if (displayLeadingZeros)
				{
					showDigit = true;
				}
				if (place == 0)
				{
					showDigit = true;
				}
				if (places[place] > 0)
				{
					showDigit = true;
				}
				if (showDigit)
				{
					digits[place].DisplayNumber = places[place];
				}
				else if (!displayLeadingZeros)
				{
					digits[place].Hide();
				}
			}
			return;
		}
		int j = 0;
		for (int placeCount = places.Count; j < placeCount; j++)
		{
			digits[j].Hide();
		}
		// Left alignment ignores displayLeadingZeros. For example, 70 on four slots puts 7 in slot
		// 3 and 0 in slot 2, and a total of 0 shows 0 in slot 3.
		bool skippingLeadingZeros = true;
		int digitIndex = places.Count - 1;
		for (int k = places.Count - 1; k >= 0; k--)
		{
			int digitValue = places[k];
			if (digitValue == 0 && skippingLeadingZeros)
			{
				continue;
			}
			skippingLeadingZeros = false;
			digits[digitIndex].DisplayNumber = places[k];
			digitIndex--;
		}
		if (skippingLeadingZeros)
		{
			digits[digitIndex].DisplayNumber = 0;
		}
	}
}
