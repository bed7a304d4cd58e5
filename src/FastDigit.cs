/*
 * Shows one digit by enabling only the TextMesh whose index equals the number, while the others
 * stay hidden on the "Disabled" layer. Setting DisplayNumber hides the previous index before
 * showing the new one, and Hide turns off the current one.
 */
using UnityEngine;

public class FastDigit : MonoBehaviour
{
	public TextMesh[] digits;

	private int disabledLayer;

	private int displayNumber;

	private void Awake()
	{
		disabledLayer = LayerMask.NameToLayer("Disabled");
		int i = 0;
		for (int digitCount = digits.Length; i < digitCount; i++)
		{
			TextMesh textMesh = digits[i];
			textMesh.gameObject.layer = disabledLayer;
			textMesh.renderer.enabled = false;
		}
	}

	public int DisplayNumber
	{
		get
		{
			return displayNumber;
		}
		set
		{
			// Values equal to or above digits.Length show nothing and hide nothing.
			if (digits.Length > displayNumber)
			{
				digits[displayNumber].gameObject.layer = disabledLayer;
				digits[displayNumber].renderer.enabled = false;
			}
			if (digits.Length > value)
			{
				digits[value].renderer.enabled = true;
				// The shown digit takes this object's own layer.
				digits[value].gameObject.layer = base.gameObject.layer;
			}
			displayNumber = value;
		}
	}

	public void Hide()
	{
		if (digits.Length > displayNumber)
		{
			digits[displayNumber].gameObject.layer = disabledLayer;
			digits[displayNumber].renderer.enabled = false;
		}
	}
}
