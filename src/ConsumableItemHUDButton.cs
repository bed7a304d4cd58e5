/*
 * Runs a HUD button for one consumable store item. ConsumableItemHUDButton looks up its StoreItem
 * in Update until the store returns it, shows the quantity on a counter, and picks a state whose
 * animation starts on the next Update after stateChanged is set. A press consumes the item when it
 * is NotInUse, or opens the store menu when stock is out in later levels. The in-use period lasts
 * until OnItemUseOver is called, and SetTimer meanwhile shows the seconds left with faster ticks
 * as time runs down. ConsumableHUDButtonDisabler holds at most one disable request on a button
 * found by cached tag, and the button counts the open requests in disableCount.
 */
using UnityEngine;
using Umeng;

public class ConsumableHUDButtonDisabler : MonoBehaviour
{
	public string childName;

	private ConsumableItemHUDButton hudButton;

	/// <summary>
	/// True while this component holds one disable on the button, so repeated Disable or Enable
	/// calls cannot push the button's disableCount up or down more than once.
	/// </summary>
	private bool disablerActivated = false;

	private void Awake()
	{
		// childName must match the tag the button cached itself under in its own Awake when
		// cacheMeWithTag is set.
		GameObject child = CachedUniqueTagObjectMap.GetObject(childName);
		hudButton = child.GetComponent<ConsumableItemHUDButton>();
	}

	public void OnDisable()
	{
		// Gives back any held disable when this component is disabled, so a deactivated disabler
		// does not leave the button blocked.
		Enable();
	}
	
	public void Enable()
	{
		if ((hudButton != null) && disablerActivated)
		{
			hudButton.Enable();
			disablerActivated = false;
		}
	}

	public void Disable()
	{
		if ((hudButton != null) && (disablerActivated == false))
		{
			hudButton.Disable();
			disablerActivated = true;
		}
	}
}

public class ConsumableItemHUDButton : MonoBehaviour
{
	// public members
	public string storeItemId;

	public TextMesh counterDisplay;

	public TextMesh timerDisplay;

	public Animation animationNode;

	public AnimationClip inUseAnimation;

	public AnimationClip notInUseAnimation;

	public AnimationClip zeroQuantityAnimation;

	public  bool cacheMeWithTag = true;

	// private enums
	private enum ConsumableState
	{
		NoQuantity,
		InUse,
		NotInUse,
		Disabled,
		NotSet
	}
	
	// private variables
	private StoreItem storeItem;

	/// <summary>
	/// Starts as NotSet, which Pressed ignores until UpdateButton has picked a real state.
	/// </summary>
	private ConsumableState state = ConsumableState.NotSet;

	/// <summary>
	/// Indexed by (int)ConsumableState; Disabled and NotSet reuse the zero-quantity clip.
	/// </summary>
	private string[] stateAnimationNames;

	/// <summary>
	/// Raised whenever the state animation may need restarting; Update clears it and applies the
	/// clip.
	/// </summary>
	private bool stateChanged;

	public AudioSource audioSource;
	public AudioClip usePowerUp;
	public AudioClip powerupOver;
	public AudioClip timerTick;

	// menu transitions when the store item is tapped on the HUD
	public UIMenu myStore;

	private const float timeInterval = 1.0f;

	/// <summary>
	/// Set only on usePowerupOncePlatform platforms after a HUD press, and cleared in OnPostLoad;
	/// while it is true, UpdateButton shows NoQuantity even when stock remains.
	/// </summary>
	private bool usedThisLevel = false;

	private bool usePowerupOncePlatform = false;

	private PauseGameControlHelper pauseHelper;
	
	// analytics event id
	public string UMDaoJu;
	
	// private members
	private int disableCount = 0;
	/// <summary>
	/// Countdown time at which the last tick played; UseItem sets it to float.MaxValue so the first
	/// threshold reached plays at once.
	/// </summary>
	private float soundLastPlayed = 0;
	
	// Number of seconds to counter below to play sound.
	private int countSoundTickThreshold = 20;
	
	// Number of seconds to counter to play double time sound.
	private int countSoundTickDoubleTimeThreshold = 4;
	
	// Number of seconds to counter to play trippldTime sound.
	private int countSoundTickTrippleTimeThreshold = 2;
	/// <summary>
	/// SetTimer checks these thresholds from smallest to largest, so the tightest band that
	/// contains the time decides the tick interval.
	/// </summary>
	private int countSoundTickQuadTimeThreshold = 1;
	
	private void Awake()
	{
		// Five slots, one per enum member, including NotSet.
		stateAnimationNames = new string[5];
		stateAnimationNames[(int)ConsumableState.NoQuantity] = zeroQuantityAnimation.name;
		stateAnimationNames[(int)ConsumableState.InUse] = inUseAnimation.name;
		stateAnimationNames[(int)ConsumableState.NotInUse] = notInUseAnimation.name;
		stateAnimationNames[(int)ConsumableState.Disabled] = zeroQuantityAnimation.name;
		stateAnimationNames[(int)ConsumableState.NotSet] = zeroQuantityAnimation.name;

		// Makes the first Update play the clip for NotSet, which is the zero-quantity clip.
		stateChanged = true;

		if (cacheMeWithTag)
		{
			CachedUniqueTagObjectMap.SetCachedObject(this.gameObject.tag, this.gameObject);
		}
		
		if (audioSource == null)
		{
			audioSource = UIMenuManager.GetInstance().audio;
		}
		
		// OnPostLoad clears usedThisLevel after each load, so the once-per-level limit starts
		// fresh.
		InitialisationController.RegisterLatePostLoadMessageObject(OnPostLoad);

		usePowerupOncePlatform = (Platforms.platform == Platform.WinMetro || Platforms.platform == Platform.Steam);
	}

	public void OnPostLoad()
	{
		usedThisLevel = false;
	}

	private void OnDestroy()
	{
		if (storeItem != null)
			storeItem.onQuantityChanged -= OnQuantityChanged;
	}

	public void ResetButton()
	{
		state = ConsumableState.NotSet;
		stateChanged = true;
		UpdateButton();
	}

	private void UpdateStateAnimations()
	{
		// Restarts clips only when the target clip is not already playing, so a repeated
		// stateChanged flag does not restart a clip that is running.
		if (animationNode[stateAnimationNames[(int)state]].enabled == false)
		{
			for (int i = 0; i < stateAnimationNames.Length; ++i)
			{
				animationNode.Stop(stateAnimationNames[i]);
			}
			
			animationNode.Play(stateAnimationNames[(int)state]);
		}
	}

	private void Update()
	{
		if (stateChanged)
		{
			stateChanged = false;
			UpdateStateAnimations();
		}

		// Retried every frame until the store returns the item. The analytics id is replaced only
		// for the four listed item ids; any other id keeps its inspector value.
		if (storeItem == null)
		{
			storeItem = Store.GetStoreItem(storeItemId);
			if (storeItem != null)
				storeItem.onQuantityChanged += OnQuantityChanged;
			UpdateButton();
			if(storeItemId == "air_strike_1"){
				UMDaoJu = "btn_air_119";
			}else if(storeItemId == "bonus_bullets_1"){
				UMDaoJu = "btn_super_125";
			}else if(storeItemId == "robo_mayhem_1"){
				UMDaoJu = "btn_robo_121";
			}else if(storeItemId == "hero_time_1"){
				UMDaoJu = "btn_hero_123";
			}
		}
	}

	private void OnEnable()
	{
		// update the counter display
		if (storeItem != null)
		{
			stateChanged = true;
			UpdateButton();
		}
	}

	private void UpdateButton()
	{
		if (storeItem == null)
		{
			return;
		}

		int quantity = storeItem.GetQuantity();

		// The counter is capped at two digits; a quantity of 150 shows "99".
		counterDisplay.text = Mathf.Min(99, quantity).ToString();

		// While in use the state is left alone and only the timer is shown; the flag is still
		// raised so the in-use clip is kept playing.
		if (state == ConsumableState.InUse)
		{
			stateChanged = true;
			counterDisplay.renderer.enabled = false;
			timerDisplay.renderer.enabled = true;
		}
		else if (disableCount > 0)
		{
			// Any open disable overrides stock; the counter stays visible only if some quantity
			// remains.
			state = ConsumableState.Disabled;
			stateChanged = true;
			timerDisplay.renderer.enabled = false;
			
			if (quantity > 0)
			{
				counterDisplay.renderer.enabled = true;
			}
			else
			{
				counterDisplay.renderer.enabled = false;
			}
		}
		else if (quantity > 0 && !usedThisLevel)
		{
			// Stock is available and, on once-per-level platforms, has not yet been used this
			// level.
			state = ConsumableState.NotInUse;
			stateChanged = true;
			timerDisplay.renderer.enabled = false;
			counterDisplay.renderer.enabled = true;
		}
		else
		{
			// Covers both zero stock and an item already used this level.
			state = ConsumableState.NoQuantity;
			stateChanged = true;
			timerDisplay.renderer.enabled = false;
			counterDisplay.renderer.enabled = false;
		}

		if (usePowerupOncePlatform)
		{
			// no counters for certain platforms
			counterDisplay.renderer.enabled = false;
		}
	}

	public void Consume()
	{
		Consume(false);
	}

	public void Consume(bool hudButtonTriggered)
	{
		// The checks short-circuit in order: disables first, then stock, and storeItem.UseItem
		// must succeed before the button enters use.
		if (CanUseItem() && storeItem.GetQuantity() > 0 && storeItem.UseItem())
		{
			UseItem();
			
			// Reports the use under the id chosen in Update.
			GA.Use (UMDaoJu,1,800);
			
			if (hudButtonTriggered)
			{
				// on platforms where the uses is given by appsupport or called from pickup
				usedThisLevel = true && usePowerupOncePlatform;
			}

			// Refreshes the counter with the quantity left after storeItem.UseItem.
			int quantity = storeItem.GetQuantity();
			counterDisplay.text = Mathf.Min(99, quantity).ToString();
		}
	}

	/// <summary>
	/// Public and also reached by SendMessage from the pickup trigger, so this path starts the
	/// in-use state without checking or reducing stock; OnUseItem is then sent to the other
	/// components on this GameObject.
	/// </summary>
	public void UseItem()
	{
		state = ConsumableState.InUse;
		stateChanged = true;
		
		soundLastPlayed = float.MaxValue;
		audioSource.PlayOneShot(usePowerUp);

		UpdateButton();
		
		SendMessage("OnUseItem");
	}

	/// <summary>
	/// Setting NotSet leaves UpdateButton free to choose NoQuantity or NotInUse from the current
	/// stock.
	/// </summary>
	public void OnItemUseOver()
	{
		if (disableCount > 0)
		{
			state = ConsumableState.Disabled;
			stateChanged = true;
		}
		else
		{
			state = ConsumableState.NotSet;
		}

		UpdateButton();
		
		if (audioSource != null && powerupOver != null)
		{
			audioSource.PlayOneShot(powerupOver);
		}
	}

	public void Disable()
	{
		// Counts calls, so each Disable needs its own Enable before CanUseItem returns true again.
		++disableCount;

		if (state != ConsumableState.InUse)
		{
			// don't update state if in use as it will disable warn out
			UpdateButton();
		}
	}
	
	public void Enable()
	{
		--disableCount;
		
		if (state != ConsumableState.InUse)
		{
			UpdateButton();
		}
	}

	public bool CanUseItem()
	{
		return (disableCount == 0);
	}

	/// <summary>
	/// Example: time 3.5 falls in the under-4 band with a 0.5 interval. soundLastPlayed starts at
	/// MaxValue, so a tick plays and it becomes 4. Then 4 - 0.5 &gt;= 3.5, so a second tick plays
	/// and it becomes 3.5. The next tick is due at 3.0.
	/// </summary>
	public void SetTimer(float time)
	{
		if (audioSource != null && timerTick != null)
		{
			if (time < countSoundTickQuadTimeThreshold)
			{
				PlaySoundUnderThreshold(time, countSoundTickQuadTimeThreshold, 0.1f);
			}
			else
			if (time < countSoundTickTrippleTimeThreshold)
			{
				PlaySoundUnderThreshold(time, countSoundTickTrippleTimeThreshold, 0.2f);
			}
			else
			if (time < countSoundTickDoubleTimeThreshold)
			{
				PlaySoundUnderThreshold(time, countSoundTickDoubleTimeThreshold, 0.5f);
			}
			else
			if (time < countSoundTickThreshold)
			{
				PlaySoundUnderThreshold(time, countSoundTickThreshold, 1.0f);
			}
		}
		
		// Rounds up, so 0.2 seconds shows "1"; the text is written only when the number changes.
		int wholeSeconds = Mathf.CeilToInt(time);
		
		if (timerDisplay.text == wholeSeconds.ToString())
		{
			return;
		}
		
		timerDisplay.text = wholeSeconds.ToString();
	}

	/// <summary>
	/// The first check snaps the marker down to the band's top when entering a new band; the second
	/// plays at most one tick per call once time falls one interval below the marker.
	/// </summary>
	private void PlaySoundUnderThreshold(float time, float threshold, float interval)
	{
		if (soundLastPlayed > threshold)
		{
			audioSource.PlayOneShot(timerTick);
			soundLastPlayed = threshold;
		}
		
		if ((soundLastPlayed - interval) >= time)
		{
			audioSource.PlayOneShot(timerTick);
			soundLastPlayed -= interval;
		}
	}

	public void Pressed()
	{
		// No action while in use, disabled or before a state is chosen.
		if (state == ConsumableState.InUse || state == ConsumableState.Disabled || state == ConsumableState.NotSet)
		{
			// nothing to do
			return;
		}

		// Store access from the button is allowed only in levels above index 5; the game is paused
		// first if it is not already paused.
		if (state == ConsumableState.NoQuantity && Application.loadedLevel > 5)
		{
			// not in main menu or intro can transition to store screen to buy
			if (!PauseGameControl.Paused)
			{
				PauseGameControl.PauseStatic();
			}

			UIMenuManager uiMenuManger = UIMenuManager.GetInstance();
			uiMenuManger.TransitionToMenu(myStore,
			                              UIMenuManager.TransitionType.Forward,
			                              UIMenuManager.StackOptions.Push,
			                              UIMenuManager.TransitionOptions.TransitionBoth);

			
		}
		else if (state == ConsumableState.NotInUse)
		{
			Consume(true);
		}
	}

	/// <summary>
	/// The new quantity is read again inside UpdateButton, so the argument is not used.
	/// </summary>
	private void OnQuantityChanged(int quantity)
	{
		UpdateButton();
	}
}
