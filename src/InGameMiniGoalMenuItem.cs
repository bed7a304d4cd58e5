/*
 * One mini goal row. It shows a goal's description, progress, reward and icons, and plays the
 * medal, slide and visibility effects used by the menu's completion sequence. The menu first calls
 * SetCurrentGoal. During the sequence it calls StampMedal, then the slide methods, then SwapGoal,
 * which asks the achievement manager for a replacement and slides the row back in if one is given.
 * The float results are durations the menu waits on.
 */
using UnityEngine;

public class InGameMiniGoalMenuItem : MonoBehaviour
{
	public TextMesh description;
	
	public TextMesh completion;
	
	public TextMesh reward;
	
	public Renderer greyIcon;
	
	public Renderer icon;
	
	public Renderer background;
	
	public SlideOnOff slideOnOff;
	
	private InGameAchievement currentGoal;
	
	public AudioClip medalAwardedSound;
	
	public AnimationClip medalAwardedAnimation;
	
	public AnimationClip medalOffAnimation;
	
	public Texture defaultBackgroundTexture;
	
	private string medalAwardedAnimationName;
	
	private string medalOffAnimationName;
	
	private Renderer[] renderers;
	
	private float maxTextWidth;
	
	void Awake()
	{
		medalAwardedAnimationName = medalAwardedAnimation.name;
		medalOffAnimationName = medalOffAnimation.name;
		
		// Collected once in Awake. Show and Hide toggle every renderer under the row, skipping any
		// that have been destroyed.
		renderers = GetComponentsInChildren<Renderer>();
		
		maxTextWidth = TextBoundsHelper.GetTextMeshWidth(description);
	}
	
	public void UpdateMiniGoal()
	{
		SetGoalUI(currentGoal);
	}
	
	public bool HasGoal()
	{
		return currentGoal != null;
	}
	
	public bool IsComplete()
	{
		return currentGoal != null && currentGoal.IsComplete();
	}
	
	public InGameAchievement GetCurrentGoal()
	{
		return currentGoal;
	}
	
	public void Show()
	{
		for (int i = 0; i < renderers.Length; ++i)
		{
			if (renderers[i] != null)
			{
				renderers[i].enabled = true;
			}
		}
	}
	
	public void Hide()
	{
		slideOnOff.ResetAtEndOfOn();
		
		for (int i = 0; i < renderers.Length; ++i)
		{
			if (renderers[i] != null)
			{
				renderers[i].enabled = false;
			}
		}
	}
	
	public void ResetMedal()
	{
		background.material.SetTexture("_MainTex", defaultBackgroundTexture);
		animation.Play(medalOffAnimationName);
	}
	
	public float StampMedal()
	{
		audio.PlayOneShot(medalAwardedSound);
		animation.Play(medalAwardedAnimationName);
		background.material.SetTexture("_MainTex", currentGoal.BackgroundTexture);
		// Returned so the caller can wait for the stamp animation to finish.
		return medalAwardedAnimation.length;
	}
	
	public void SetMedalAchieved()
	{
		animation.Play(medalAwardedAnimationName);
		// Jumping to the end shows the medal already stamped without playing the animation
		// through.
		animation[medalAwardedAnimationName].normalizedTime = 1f;
		background.material.SetTexture("_MainTex", currentGoal.BackgroundTexture);
	}
	
	public float SlideOn()
	{
		return slideOnOff.SlideOff();
	}
	
	public float SlideOff()
	{
		return slideOnOff.SlideOn();
	}
	
	public float SwapGoal()
	{
		// The manager decides the next goal. A null result leaves the row empty with cleared text
		// and a duration of 0, which the menu treats as nothing to wait for.
		InGameAchievement newGoal = InGameAchievementManager.SwapMiniGoal(currentGoal);
		currentGoal = newGoal;
		
		SetGoalUI(currentGoal);
		
		if (newGoal != null)
		{
			return SlideOn();
		}
		return 0f;
	}
	
	public void SetCurrentGoal(InGameAchievement newGoal)
	{
		currentGoal = newGoal;
		SetGoalUI(currentGoal);
		slideOnOff.ResetAtEndOfOff();
	}
	
	private void SetGoalUI(InGameAchievement newGoal)
	{	
		// Every UI refresh starts from an unstamped medal.
		ResetMedal();
		
		if (newGoal == null)
		{
			// With no goal, only the progress and reward text are cleared; the description and
			// icons keep their previous content.
			completion.text = string.Empty;
			reward.text = string.Empty;
			return;
		}
		
		description.text = TextBoundsHelper.GetTextInBounds(description, newGoal.description, maxTextWidth, 3);
		background.material.SetTexture("_MainTex", defaultBackgroundTexture);
		greyIcon.material.SetTexture("_MainTex", newGoal.GreyIconTexture);
		icon.material.SetTexture("_MainTex", newGoal.IconTexture);

		float percent = newGoal.GetCompletionPercentage();
		if (percent > 0f)
		{
			// Rounded up: 0.2 shows as 1%, so any started goal shows a nonzero value.
			completion.text = Mathf.CeilToInt(percent).ToString() + "%";
		}
		else
		{
			completion.text = string.Empty;
		}
		// The reward text shows the coin amount until the wallet records this goal's award as
		// claimed.
		if (!Wallet.ClaimedAward(newGoal.achievementID))
		{
			reward.text = "奖励 r" + newGoal.Coins.ToString();
		}
		else
		{
			reward.text = "已奖励!";
		}
	}
}
