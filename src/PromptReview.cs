/*
 * Component hook that asks ReviewApp whether to prompt for a review.
 */
using UnityEngine;

public class PromptReview : MonoBehaviour {
	
	public void TriggerPromptReview()
	{
		ReviewApp.CheckShouldPromptStatic();
	}
}
