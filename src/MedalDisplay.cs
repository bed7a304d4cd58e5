/*
 * Shows a row of medals, each empty, partly filled or awarded, by toggling per-medal renderers and
 * posing a frozen fill animation whose normalizedTime is the fill fraction. SetMaxVisibleMedals
 * caps the row, DisplayMedals snaps straight to a state, and SetDisplayMedalsTarget sets a goal
 * that Update fills toward at fillVelocity per second. When the filling medal passes 1,
 * DisplayNextMedal awards it, starts the next and plays a sound whose pitch rises per medal. The
 * displayed state is kept across disable and redrawn by OnEnable.
 */
using UnityEngine;

public class MedalDisplay : MonoBehaviour
{
    public Renderer[] medalRenderers;
    public Renderer[] emptyMedalRenderers;
    public Renderer[] levelicons;
	public Animation[] medalAniamtion;
	public BlinkerParameters blinkerParameters;
	
	/// <summary>
	/// Zero until SetMaxVisibleMedals runs; while zero OnEnable draws nothing and DisplayMedals
	/// clamps every count to zero.
	/// </summary>
	int maxVisibleMedals;
	
	public AnimationClip medalFillAnimation;
	string medalFillAnimationName;
    public float pitchIncrement = 0.1f;
	public Material fillMaterial;
	public Material awardedMaterial;
	
	int targetFullMedals;
	float targetPercentage;
	
	/// <summary>
	/// Displayed state that Update moves toward targetFullMedals and targetPercentage; the
	/// percentage is the fraction of one medal, 0 to 1.
	/// </summary>
	int actuallyDisplayedFull;
	float actuallyDisplayedPercentage;
	float fillVelocity = 3.0f;
	
	void Awake()
	{
		for (int i = 0; i < medalRenderers.Length; ++i)
		{
			medalRenderers[i].enabled = false;
		}
		
		for (int i = 0; i < emptyMedalRenderers.Length; ++i)
        {
            emptyMedalRenderers[i].enabled = true;
        }
		
		maxVisibleMedals = 0;
		
		if (medalFillAnimation != null)
		{
			medalFillAnimationName = medalFillAnimation.name;
		}
	}
	
	public void ResetActuallyDisplayed()
	{
		actuallyDisplayedFull = 0;
		actuallyDisplayedPercentage = 0f;
	}
	
	public void SetMaxVisibleMedals(int count)
	{
		maxVisibleMedals = count;
		
		// Slots past count lose both their medal and empty outline; the percentages reset too,
		// while the full counts are kept.
		for (int i = count; i < medalRenderers.Length; ++i)
		{
			medalRenderers[i].enabled = false;
			
			if (emptyMedalRenderers != null && emptyMedalRenderers.Length > i)
			{
				emptyMedalRenderers[i].enabled = false;
			}
		}
		
		actuallyDisplayedPercentage = targetPercentage = 0f;
	}

	void OnEnable()
	{
		if (maxVisibleMedals == 0)
		{
			return;
		}
	
		for (int i = 0; i < maxVisibleMedals; ++i)
		{
			if (medalAniamtion != null && medalAniamtion.Length > i)
			{
				// Speed 0 freezes the clip, so only normalizedTime set by code decides how full
				// each medal looks.
				medalAniamtion[i][medalFillAnimationName].enabled = true;
				medalAniamtion[i][medalFillAnimationName].speed = 0f;
			}
		}
		
		DisplayMedals(actuallyDisplayedFull, actuallyDisplayedPercentage);
	}

	public void showGetLevel()
	{
		levelicons[0].enabled = false;
        levelicons[1].enabled = true;
	}
	public void shownoGetLevel()
	{
		levelicons[0].enabled = true;
        levelicons[1].enabled = false;
	}
	
	public void DisplayMedals(int count, float percentage)
	{
		// Example: max 3, count 5, percentage 0.4 clamps count to 3, so all three show awarded and
		// no partial medal is drawn, as count is not below numMedalsToShow.
		if (count > maxVisibleMedals)
		{
			count = maxVisibleMedals;
		}
		
		int numMedalsToShow = medalRenderers.Length;
		if (numMedalsToShow > maxVisibleMedals)
		{
			numMedalsToShow = maxVisibleMedals;
		}
		
		// First pass resets each visible slot to empty with its fill at 0; the second pass then
		// awards the first count slots.
		for(int i=0; i<numMedalsToShow; ++i)
		{
			medalRenderers[i].enabled = false;
			
			if (medalAniamtion != null && medalAniamtion.Length > i)
			{
				
				if (fillMaterial != null)
				{
					medalRenderers[i].material = fillMaterial;
				}
				
				medalAniamtion[i][medalFillAnimationName].layer = 1;
				medalAniamtion[i].Play(medalFillAnimationName);
				medalAniamtion[i][medalFillAnimationName].normalizedTime = 0f;
				medalAniamtion[i][medalFillAnimationName].speed = 0f;
			}
			
			if (emptyMedalRenderers != null && emptyMedalRenderers.Length > i)
			{
				emptyMedalRenderers[i].enabled = true;
			}
		}
		
		for(int i=0; i<numMedalsToShow && i<count; ++i)
		{
			medalRenderers[i].enabled = true;
			
			if (awardedMaterial != null)
			{
				medalRenderers[i].material = awardedMaterial;
			}
			
			if (medalAniamtion != null && medalAniamtion.Length > i)
			{
				medalAniamtion[i][medalFillAnimationName].normalizedTime = 1f;
			}
			
			if (emptyMedalRenderers != null && emptyMedalRenderers.Length > i)
			{
				emptyMedalRenderers[i].enabled = false;
			}
		}
		
		// Slot count is the partly filled one; count 1 with percentage 0.5 shows medal 0 awarded
		// and medal 1 half full.
		if (medalAniamtion != null && medalAniamtion.Length > count && count < numMedalsToShow)
		{
			medalRenderers[count].enabled = true;
			
			if (fillMaterial != null)
			{
				medalRenderers[count].material = fillMaterial;
			}
			
			if (medalAniamtion[count] != null)
			{
				medalAniamtion[count][medalFillAnimationName].normalizedTime = percentage;
			}
		}
		
		// Target is made equal to the displayed state, so Update has nothing left to animate.
		actuallyDisplayedPercentage = targetPercentage = percentage;
		actuallyDisplayedFull = targetFullMedals = count;
	}
	
	public void SetDisplayMedalsTarget(int count, float newPercentage)
	{
		// The full count never decreases here; otherwise only a larger percentage is taken, even
		// when count is lower.
		if (count > targetFullMedals)
		{
			targetFullMedals = count;
			targetPercentage = newPercentage;
		}
		else if (newPercentage > targetPercentage)
		{
			targetPercentage = newPercentage;
		}
	}
	
	/// <summary>
	/// Called from Update once the filling medal passes 1: medal full+1 starts filling from 0,
	/// medal full is set awarded with its clip played, then the counter advances.
	/// </summary>
	void DisplayNextMedal()
	{
		int full = actuallyDisplayedFull;
		
		// Enable next medal
		if (medalRenderers != null && medalRenderers.Length > full+1)
		{
			medalRenderers[full+1].enabled = true;
			
			if (medalAniamtion.Length > full+1 && medalAniamtion != null)
			{
				if (fillMaterial != null)
				{
					medalRenderers[full+1].material = fillMaterial;
				}
				
				medalAniamtion[full+1][medalFillAnimationName].normalizedTime = 0f;
			}
		}
		
		if (emptyMedalRenderers != null && emptyMedalRenderers.Length > full)
		{
			emptyMedalRenderers[full].enabled = false;
		}
		
		// Disable/enable previous medal
		if (medalAniamtion.Length > full && medalAniamtion != null)
		{
			if (awardedMaterial != null)
			{
				medalRenderers[full].material = awardedMaterial;
			}
			
			medalAniamtion[full][medalFillAnimationName].normalizedTime = 1f;
			
			medalAniamtion[full].Play();
		}
		
		// Do sound
		if (audio != null)
		{
			// Pitch rises per awarded medal: with the default 0.1, full 2 plays at 1.2.
			audio.pitch = 1f + actuallyDisplayedFull * pitchIncrement;
			audio.Play();
		}
		
		++actuallyDisplayedFull;
	}
	
	void Update()
	{
		// The <= keeps the last medal filling after the full count is reached, capped at
		// targetPercentage.
		if (actuallyDisplayedFull <= targetFullMedals)
		{
			// At the default fillVelocity of 3, one medal fills in about a third of a second.
			actuallyDisplayedPercentage += fillVelocity * Time.deltaTime;
		
			if (actuallyDisplayedFull >= targetFullMedals)
			{
				actuallyDisplayedPercentage = Mathf.Min(actuallyDisplayedPercentage, targetPercentage);
			}
			
			if (medalAniamtion != null && medalAniamtion.Length > actuallyDisplayedFull)
			{
				medalAniamtion[actuallyDisplayedFull][medalFillAnimationName].normalizedTime = Mathf.Min(1f, actuallyDisplayedPercentage);
				medalAniamtion[actuallyDisplayedFull].Sample();
			}
		}
		
		// Overflow past 1 carries into the next medal by subtracting 1 instead of zeroing, and
		// only while more full medals remain.
		if (actuallyDisplayedPercentage >= 1f &&
			actuallyDisplayedFull < targetFullMedals)
		{
			actuallyDisplayedPercentage -= 1f;
			DisplayNextMedal();
		}
	}
	
}
