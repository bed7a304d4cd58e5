/*
 * Shows the active mini goals in fixed row slots. It then plays the sequence that follows
 * completing some: medals are stamped, XP is added and the bar fills, completed rows slide off,
 * remaining rows shuffle up, new goals slide in, and the buttons are enabled again.
 * InitialiseItems creates the rows and the XP bar once. Initialise resets the shuffle transforms
 * and binds the current goals each time the menu transitions on. OnTransitionOn runs
 * UpdateMenuItems only when the game is not paused and goals exist; otherwise it enables the
 * buttons at once. The Show methods choose the active buttons through SetActiveButtons before the
 * transition.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InGameMiniGoalMenu : MonoBehaviour
{
	/// <summary>
	/// One row is created for each entry and parented under it.
	/// </summary>
	public Transform[] itemPositions;
	
	private List<InGameMiniGoalMenuItem> menuItems = new List<InGameMiniGoalMenuItem>(3);
	
	/// <summary>
	/// Indexed alongside menuItems in UpdateMenuItems, so there must be at least one entry per row.
	/// </summary>
	public Transform[] shuffleTransforms;
	
	/// <summary>
	/// Rest positions captured once from the shuffle transforms. Slot k is where the k-th remaining
	/// goal ends up after a shuffle.
	/// </summary>
	private Vector3[] shufflePositions;
	
	public GameObject menuItemPrefab;
	
	private RankXPBar xpBar;
	
	public Transform xpBarPosition;
	public GameObject xpBarPrefab;
	
	public AudioSource audioNode;
	
	public AudioClip slideOnSound;
	
	public AudioClip slideOffSound;
	
	public AudioClip shuffleSound;
	
	public AudioClip goalsCompleteSound;
	
	public UIMenu miniGoalsMenu;
	
	/// <summary>
	/// Per-row shuffle start, target and delay. UpdateMenuItems fills these before the animation
	/// loop runs.
	/// </summary>
	private Vector3[] shuffleStartPoints;

	private Vector3[] shuffleTargets;
	
	private float[] shuffleStartDelays;
	
	private bool itemsInitialised;
	
	/// <summary>
	/// Buttons picked by SetActiveButtons. They start disabled and are enabled at the end of the
	/// sequence or straight away.
	/// </summary>
	private List<UIElement> activeUIElements = new List<UIElement>(3);
	
	
	public UIElement uiElementBack;
	public UIElement uiElementMenu;
	public UIElement uiElementNext;
	
	public PromotionPopup promotionPopup;
	
	public RewardRoulette rewardRoulette;
	
	public MiniGoalsComplete miniGoalsCompletePopup;
	
	public AchievementCounter minigoalCounter; 
	
	private static InGameMiniGoalMenu instance;
	
	private NotificationManager notificationManager;
	
	public GameObject nextBtn;
	
	public static InGameMiniGoalMenu GetInstance()
	{
		return instance;
	}
	
	private void Awake()
	{
		instance = this;
		
		shufflePositions = new Vector3[shuffleTransforms.Length];
		shuffleTargets = new Vector3[shuffleTransforms.Length];
		shuffleStartPoints = new Vector3[shuffleTransforms.Length];
		shuffleStartDelays = new float[shuffleTransforms.Length];
		
		// The notification manager is fetched only after load, so UpdateMenuItems depends on
		// OnPostLoad having run.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	private void OnEnable()
	{
	}
	
	private void OnPostLoad()
	{
		notificationManager = NotificationManager.GetInstance();
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnAchievementsDataLoaded()
	{
		Initialise(GetActiveMiniGoals(), PauseGameControl.Paused);
	}
	
	private void InitialiseItems()
	{
		if (itemsInitialised)
		{
			return;
		}
		
		for (int i = 0; i < shufflePositions.Length; ++i)
		{
			// Captured before any shuffle moves the transforms, which is why this runs only on the
			// first call.
			shufflePositions[i] = shuffleTransforms[i].localPosition;
		}
		
		itemsInitialised = true;
		for (int i = 0; i < itemPositions.Length; ++i)
		{
			GameObject menuItem = Instantiate(menuItemPrefab, itemPositions[i].position, itemPositions[i].rotation) as GameObject;
			menuItem.transform.parent = itemPositions[i];
			menuItems.Add(menuItem.GetComponent<InGameMiniGoalMenuItem>());
		}
		
		GameObject newXPBarObj = Instantiate(xpBarPrefab, xpBarPosition.position, xpBarPosition.rotation) as GameObject;
		newXPBarObj.transform.parent = xpBarPosition;
		xpBar = newXPBarObj.GetComponent<RankXPBar>();
		xpBar.promotionPopup = promotionPopup;
		xpBar.rewardRoulette = rewardRoulette;
		// The bar is given this menu's Animation component as its darken node.
		xpBar.darkenAnimationNode = animation;
	}
	
	private void Initialise(InGameAchievement[] miniGoals, bool paused)
	{
		InitialiseItems();
		
		// Undoes any previous shuffle so each row starts in its rest slot.
		for (int i = 0; i < shufflePositions.Length; ++i)
		{
			shuffleTransforms[i].localPosition = shufflePositions[i];
		}
		
		for (int i = 0; i < menuItems.Count; ++i)
		{
			if (miniGoals != null && i < miniGoals.Length)
			{
				menuItems[i].SetCurrentGoal(miniGoals[i]);
				// While paused the completion sequence does not run, so completed goals are shown
				// already stamped. Otherwise the medal is reset so the sequence can stamp it.
				if (paused && menuItems[i].IsComplete())
				{
					menuItems[i].SetMedalAchieved();
				}
				else
				{
					menuItems[i].ResetMedal();
				}
			}
			else
			{
				// Rows without a goal are hidden; two goals for three rows hides the third row.
				menuItems[i].Hide();
			}
		}
	}
	
	public IEnumerator UpdateMenuItems(InGameAchievement[] miniGoals)
	{
		// Counts completed goals up front. With none, the whole sequence is skipped and the
		// buttons are enabled at once.
		int completedCount = 0;
		for (int i = 0; i < menuItems.Count; ++i)
		{
			if (!menuItems[i].HasGoal())
			{
				continue;
			}
			
			if (menuItems[i].IsComplete())
			{
				completedCount++;
			}
		}
		
		if (completedCount > 0)
		{
			float delay = 0.0f;
			
			int startingRank = RankManager.GetCurrentRank();
			notificationManager.storeItemNotification.Dismiss();
			// After dismissing the store notification, waits for the longer of 0.8 s and its
			// remaining display time, then waits for any display time still left.
			yield return new WaitForSeconds(Mathf.Max(0.8f, notificationManager.GetDisplayTimeLeft()));
			
			yield return new WaitForSeconds(notificationManager.GetDisplayTimeLeft());
			
			for (int i = 0; i < menuItems.Count; ++i)
			{
				if (!menuItems[i].HasGoal())
				{
					continue;
				}
				
				// Completed rows are handled one at a time. Each gets a short pause, a medal stamp
				// whose animation is waited out, then the XP read before stamping is added and the
				// bar is waited on until it finishes filling.
				if (menuItems[i].IsComplete())
				{
					yield return new WaitForSeconds(0.2f);
					int xpGain = menuItems[i].GetCurrentGoal().XPGain;
					
					delay = menuItems[i].StampMedal();
					minigoalCounter.OnMiniGoalCheckedOff();
					yield return new WaitForSeconds(delay);
					
					RankManager.AddXP(xpGain);
					yield return StartCoroutine(xpBar.FillBar());
				}
			}
			
			delay = 0.0f;
			
			for (int i = 0; i < menuItems.Count; ++i)
			{
				if (!menuItems[i].HasGoal())
				{
					continue;
				}
				
				if (!menuItems[i].IsComplete())
				{
					continue;
				}
				
				// All completed rows slide off together, and the wait is the longest of their
				// durations.
				delay = Mathf.Max(delay, menuItems[i].SlideOff());
			}
			
			if (delay > 0.0f)
			{
				if (slideOffSound != null)
				{
					audioNode.PlayOneShot(slideOffSound);
				}
				
				yield return new WaitForSeconds(delay);
			}
			
			delay = 0.0f;
			
			// Remaining goals take slots 0, 1, … in row order. The k-th completed row is parked at
			// slot (slots − completed + k), clamped to the last slot. Example with three slots and
			// row 0 complete: row 0 parks at slot 2, and rows 1 and 2 move to slots 0 and 1 with
			// delays of 0 and 0.1 s. Only rows after a completed one raise shuffleCount, so
			// completing just the last row needs no animation.
			int activeGoalCount = 0;
			int inActiveGoalCount = 0;
			int shuffleCount = 0;
			for (int i = 0; i < menuItems.Count; ++i)
			{
				if (menuItems[i].HasGoal() && !menuItems[i].IsComplete())
				{
					shuffleTargets[i] = shufflePositions[activeGoalCount];	
					shuffleStartDelays[i] = shuffleCount * 0.1f;
					shuffleStartPoints[i] = shuffleTransforms[i].localPosition;
					
					if (inActiveGoalCount > 0)
					{
						shuffleCount++;
					}
					
					activeGoalCount++;
				}
				else
				{
					int index = Mathf.Clamp(shufflePositions.Length - completedCount + inActiveGoalCount, 
					                        0, 
					                        shufflePositions.Length - 1);
					
					shuffleTargets[i] = shufflePositions[index];
					shuffleStartDelays[i] = 0f;
					// Start equals target, so completed rows jump to their parked slot without
					// animating.
					shuffleStartPoints[i] = shuffleTargets[i];
					inActiveGoalCount++;
				}
			}
			
			//Play a shuffling sound
			if (shuffleCount > 0)
			{
				if (shuffleSound != null)
				{
					audioNode.PlayOneShot(shuffleSound);
				}
				
				float shuffleStartTime = Time.time;
				
				bool shuffling = true;
				while(shuffling)
				{
					shuffling = false;
					for (int i = 0; i < menuItems.Count; ++i)
					{
						float delayedTime = shuffleStartTime + shuffleStartDelays[i];
						// Each row eases over a third of a second after its delay. The sine turns
						// linear progress into an ease-out; a quarter of the way in gives sin(π/8)
						// ≈ 0.38. The loop repeats each frame until every row reaches t = 1.
						float t = Mathf.Clamp((Time.time - delayedTime) * 3f, 0f, 1f);
						t = Mathf.Sin(t * Mathf.PI * 0.5f);
						
						if (t < 1f)
						{
							shuffling = true;
						}
						
						shuffleTransforms[i].localPosition = Vector3.Lerp(shuffleStartPoints[i], shuffleTargets[i], t);
					}
					
					yield return null;
				}
			}
			
			yield return new WaitForSeconds(0.2f);
			
			delay = 0.0f;
			
			bool goalsLeft = false;
			for (int i = 0; i < menuItems.Count; ++i)
			{
				if (menuItems[i].HasGoal() && menuItems[i].IsComplete())
				{
					// SwapGoal replaces each completed goal, possibly with null. goalsLeft is
					// checked after the swap, so it reflects the goals left afterwards.
					delay = Mathf.Max(delay, menuItems[i].SwapGoal());
				}
				
				if (menuItems[i].HasGoal())
				{
					goalsLeft = true;
				}
			}
			
			if (!goalsLeft)
			{
				// When no row has a goal left, the all-complete popup is shown and waited on
				// before the save.
				audioNode.PlayOneShot(goalsCompleteSound);
				yield return StartCoroutine(miniGoalsCompletePopup.Show(RankManager.GetCurrentRank()));
			}
			
			SaveGameManager.Trigger(SaveGameManager.onRankIncreasedEvent, false);
			
			if (delay > 0.0f)
			{
				if (slideOnSound != null)
				{
					audioNode.PlayOneShot(slideOnSound);
				}
				
				yield return new WaitForSeconds(delay);
			}
			
			for (int i = 0; i < activeUIElements.Count; ++i)
			{
				activeUIElements[i].Enable();
			}
		}
		else
		{
			for (int i = 0; i < activeUIElements.Count; ++i)
			{
				activeUIElements[i].Enable(true);
			}
		}
		
		yield return new WaitForSeconds(1f);
		
		// Started as a separate coroutine, so this sequence ends without waiting for the roulette.
		if (ActivityManager.GetStartRoulette())
		{
			StartCoroutine(rewardRoulette.StartRoulette());
		}
	}
	
	private InGameAchievement[] GetActiveMiniGoals()
	{
		return InGameAchievementManager.GetActiveMiniGoals();
	}
	
	public void OnTransitionOn(UIMenuManager.TransitionType transitionType)
	{
		InGameAchievement[] currentMiniGoals = GetActiveMiniGoals();
		Initialise(currentMiniGoals, PauseGameControl.Paused);
		
		//If the menu is not paused, check for and run the completion sequence
		if (!PauseGameControl.Paused && currentMiniGoals != null && currentMiniGoals.Length > 0)
		{
			StartCoroutine(UpdateMenuItems(currentMiniGoals));
		}
		else
		{	
			// Only with no goals at all is the complete popup shown here. A paused menu that has
			// goals just enables its buttons.
			if (currentMiniGoals == null || currentMiniGoals.Length <= 0)
			{
				StartCoroutine(miniGoalsCompletePopup.Show(RankManager.GetCurrentRank()));
			}
			for (int i = 0; i < activeUIElements.Count; ++i)
			{
				activeUIElements[i].Enable(true);
			}
		}
	}
	
	private void SetActiveButtons(bool backButton, bool menuButton, bool nextButton)
	{	
		// Every button is disabled first, and only the chosen ones are recorded so they can be
		// re-enabled later.
		activeUIElements.Clear();
		uiElementBack.Disable(true);
		uiElementMenu.Disable(true);
		uiElementNext.Disable(true);
		
		if (backButton)
		{
			activeUIElements.Add(uiElementBack);
		}
		
		if (menuButton)
		{
			activeUIElements.Add(uiElementMenu);
		}
		
		if (nextButton)
		{
			activeUIElements.Add(uiElementNext);
		}
	}
	
	public void ShowMiniGoalsMain()
	{	
		SetActiveButtons(true, false, false);
		miniGoalsMenu.TransitionToMenu(miniGoalsMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
	}
	
	public void ShowMiniGoalsInGame(Action callback, bool backButton, bool menuButton, bool nextButton)
	{
		InGameAchievement[] currentMiniGoals = GetActiveMiniGoals();
		
		// With no goals the menu is skipped and the callback runs directly. The callback is stored
		// only when the menu is shown, for NextPressed to call.
		if (currentMiniGoals != null && currentMiniGoals.Length > 0)
		{
			nextButtonCallback = callback;
			SetActiveButtons(backButton, menuButton, nextButton);
			miniGoalsMenu.TransitionToMenu(miniGoalsMenu, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		}
		else if (callback != null)
		{
			callback();
		}
	}
	
	private Action nextButtonCallback;
	
	public void NextPressed()
	{
		nextButtonCallback();
	}
}
