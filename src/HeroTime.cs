/*
 * Runs the hero time power-up through a single static instance. OnUseItem activates it, or only
 * restarts the timer if it is already active, slowing time, switching music and notifying player
 * animation and shooting. Update counts real time so slowed game time does not stretch the
 * duration, and HeroTimeOver undoes each effect and sends OnItemUseOver. Player components are
 * looked up each frame until found. Disabling the object while active restores normal time, and
 * OnEnable reapplies the effects.
 */
using UnityEngine;

//! @cond
public class HeroTime : MonoBehaviour
{
	public TimebombTimer timebombTimer;
	public ComboCounter comboCounter;
	private static HeroTime instance;

	public float timeScale = 0.2f;
	public float slowDownTime = 0.3f;
	public float speedUpTime = 0.3f;
	private float heroTimeDuration = 20.0f;
	private float timer = 0;

	private SlowTimeController slowTimeController;
	private bool heroTimeActive = false;
	private PlayerAnimation playerAnimation;
	private PlayerShooting playerShooting;
	private PlayerArmourController playerArmourController;
	private InfoMessage message;

	public GameObject playerPowerUpEffect;

	public AudioClip heroMusic;
	private MusicController musicController;

	public static HeroTime GetInstance()
	{
		return instance;
	}

	void Start()
	{
		message = InfoMessage.GetInstance();
		slowTimeController = SlowTimeController.GetInstance();
		musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MusicController>();
	}

	void Awake()
	{
		instance = this;
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);

		// The duration comes from NewDate.HeroTime, replacing the 20 second field default.
		heroTimeDuration = NewDate.HeroTime;
	}

	public bool Active()
	{
		return heroTimeActive;
	}

	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}

	public void OnPostLoad()
	{
		CheckPlayer();
	}

	public void ResetPowerUp()
	{
		heroTimeActive = false;
	}

	private GameObject playerObject;

	void CheckPlayer()
	{
		if (playerObject == null)
		{
			playerObject = CachedUniqueTagObjectMap.GetObject("Player");
		}

		if (playerAnimation == null && playerObject != null)
		{
			playerAnimation = playerObject.GetComponent<PlayerAnimation>();
		}

		if (playerShooting == null && playerObject != null )
		{
			playerShooting = playerObject.GetComponent<PlayerShooting>();
		}

		if (playerArmourController == null && playerObject != null )
		{
			playerArmourController = playerObject.GetComponent<PlayerArmourController>();
		}
	}

	void Update()
	{
		CheckPlayer();

		if (heroTimeActive)
		{
			// Uses real-time delta, so with timeScale 0.2 a 20 second duration still lasts about
			// 20 seconds of wall time.
			timer += DeltaRealtime.deltaRealtimeCapped;

			if (timer > heroTimeDuration)
			{
				HeroTimeOver();
			}

			hudButton.SetTimer(heroTimeDuration - timer);
		}
	}

	void OnEnable()
	{
		if (heroTimeActive)
		{
			StartHeroTimeEffects();
		}
	}

	/// <summary>
	/// Restores the time scale with zero transition time; the active flag stays set so OnEnable can
	/// restart the effects.
	/// </summary>
	void OnDisable()
	{
		if (heroTimeActive)
		{
			slowTimeController.ReturnToDefaultTimeScale(0, false);
		}
	}

	/// <summary>
	/// Using the item while active skips setup and only resets the timer, giving a full duration
	/// from now; the achievement is reported on every use.
	/// </summary>
	void OnUseItem()
	{
		if (!heroTimeActive)
		{
			heroTimeActive = true;

			if (playerPowerUpEffect != null )
			{
				ObjectPoolManager.InstantiatePooled(playerPowerUpEffect, playerArmourController.KevlarParticlesSpawn.position, playerArmourController.KevlarParticlesSpawn.rotation);
			}

			StartHeroTimeEffects();

			if (!playerAnimation.Blocking)
			{
				playerAnimation.PlayAnimation(PlayerAnimation.PlayerAnimationType.NewWeapon, false);
			}
			if (comboCounter != null )
			{
				// Halves the combo timeout speed for the duration; HeroTimeOver sets it back to 1.
				comboCounter.SetTimeOutSpeed(0.5f);
			}
		}

		InGameAchievementManager.ReportAchievement("hero_time", 1);

		timer = 0;
		hudButton.SetTimer(heroTimeDuration - timer);
	}

	void StartHeroTimeEffects()
	{
		slowTimeController.SetTargetTimeScale(timeScale, slowDownTime);
		musicController.CutToNewTrack(heroMusic, true);
		playerAnimation.ActivateHeroTime();
		playerShooting.ActivateHeroTime();

	}

	void HeroTimeOver()
	{
		if (comboCounter != null )
		{
			comboCounter.SetTimeOutSpeed(1.0f);
		}

		heroTimeActive = false;

		playerAnimation.DeactivateHeroTime();
		playerShooting.DeactivateHeroTime();

		slowTimeController.ReturnToDefaultTimeScale(speedUpTime, false);
		musicController.FadeInDefaultTrack();
		
		SendMessage("OnItemUseOver", SendMessageOptions.DontRequireReceiver);
	}

	public ConsumableItemHUDButton hudButton;
}
//! @endcond
