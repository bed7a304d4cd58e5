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
	
	private bool iconComplete;
	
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
	}
	
	public void Initialise(InGameAchievement _achievement, Vector3 localPosition)
	{
		achievement = _achievement;
		positionNode.localPosition = localPosition;
		
		heading.text = achievement.displayTitle;
		description.text = TextBoundsHelper.GetTextInBounds(description, achievement.description, maxTextWidth, 3);
	
		completedBackgroundTexture = achievement.BackgroundTexture;
		
		medal.sharedMaterial = achievement.GreyIconMaterial;
		completeIconMaterial = achievement.IconMaterial;
		
		UpdateAchievement();
	}
	
	
	public void UpdateAchievement()
	{
		if (achievement.IsComplete())
		{
			SetIconComplete();
		}
		
		//Only set percentage if achievement is in progress
		if (achievement.GetCompletionPercentage() > 0f && !achievement.IsComplete())
		{
			percentage.renderer.enabled = true;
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
		
		if (completedBackgroundTexture != null)
		{
			background.material.SetTexture("_MainTex", completedBackgroundTexture);
		}
	}
}
