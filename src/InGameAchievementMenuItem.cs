/*
 * Drives one row of the achievement menu: its text, a medal that switches between grey and full
 * icon materials, a background that changes on completion, and a progress percentage. Awake
 * records the description width limit and the default background before Initialise binds an
 * achievement and places the row. UpdateAchievement can then be called any number of times, and it
 * moves the row between its complete and incomplete looks.
 */
using System;
using UnityEngine;

public class InGameAchievementMenuItem : MonoBehaviour
{
	public TextMesh heading;
	
	public TextMesh description;
	
	public TextMesh percentage;
	
	public Renderer medal;
	
	public Renderer background;
	
	//This is the transform used for initial placement
	public Transform positionNode;
	
	private Material completeIconMaterial;
	
	private Texture completedBackgroundTexture;
	
	/// <summary>
	/// Records which look is applied. SetIconComplete therefore runs its work only once, and
	/// UpdateAchievement reverts only a row that was completed, for example after achievements are
	/// reset.
	/// </summary>
	private bool iconComplete;
	
	private Texture defaultBackgroundTexture;
	
	public InGameAchievement Achievement
	{
		get
		{
			return achievement;
		}
	}
	
	private InGameAchievement achievement;
	
	private float maxTextWidth;
	
	private void Awake()
	{
		maxTextWidth = TextBoundsHelper.GetTextMeshWidth(description);
		defaultBackgroundTexture = background.sharedMaterial.GetTexture("_MainTex");
	}
	
	public void Initialise(InGameAchievement _achievement, Vector3 localPosition)
	{
		achievement = _achievement;
		positionNode.localPosition = localPosition;
		
		heading.text = achievement.displayTitle;
		// The description is fitted by the helper to the width measured from the prefab text in
		// Awake.
		description.text = TextBoundsHelper.GetTextInBounds(description, achievement.description, maxTextWidth, 3);
	
		completedBackgroundTexture = achievement.BackgroundTexture;
		
		medal.sharedMaterial = achievement.GreyIconMaterial;
		completeIconMaterial = achievement.IconMaterial;
		
		// Applies the current completion state at once, so a row built for a completed achievement
		// starts in its completed look.
		UpdateAchievement();
	}
	
	
	public void UpdateAchievement()
	{
		if (achievement.IsComplete())
		{
			SetIconComplete();
		}
		else if (iconComplete)
		{
			iconComplete = false;
			medal.sharedMaterial = achievement.GreyIconMaterial;
			// Renderer.material gives this renderer its own material instance, so only this row's
			// background changes.
			background.material.SetTexture("_MainTex", defaultBackgroundTexture);
		}
		
		//Only set percentage if achievement is in progress
		if (achievement.GetCompletionPercentage() > 0f && !achievement.IsComplete())
		{
			percentage.renderer.enabled = true;
			// Truncated, not rounded: 99.7 shows as 99%.
			percentage.text = ((int)achievement.GetCompletionPercentage()).ToString() + "%";
		}
		else
		{
			percentage.text = String.Empty;
			percentage.renderer.enabled = false;
		}
	}
	
	public void SetIconComplete()
	{
		if (iconComplete)
		{
			return;
		}
		
		iconComplete = true;
		
		medal.sharedMaterial = completeIconMaterial;
		
		// Achievements without a completed background keep the one currently shown.
		if (completedBackgroundTexture != null)
		{
			background.material.SetTexture("_MainTex", completedBackgroundTexture);
		}
	}
}
