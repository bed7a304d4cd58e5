/*
 * Runs a timed invincibility power-up for the player. OnUseItem turns on the robo armour, starts a
 * blink effect and cuts to roboMusic, then sets roboOn and zeroes timer. While roboOn is set,
 * Update adds each frame's time to timer and pushes the time left to the HUD button. Near the end,
 * RoboWarnTimeout switches the blink to the timeout clip and fades the default music back in. Once
 * timer passes roboInvincibilityTime, RoboInvincibilityOver turns the armour off and sends
 * OnItemUseOver. Player references are looked up by tag on post-load and again every frame until
 * they are found.
 */
using UnityEngine;

public class RoboInvicibility : MonoBehaviour
{
    private PlayerArmourController armourController;
    private PlayerAnimation playerAnimation;
    public BlinkerParameters invincibilityEffect;
    public AnimationClip roboFlashOn;
    public AnimationClip roboFlashTimeout;
    private GameObject playerObject;
    private GameObject playerModelObject;
    public AudioClip roboMusic;
    private MusicController musicController;
    public ConsumableItemHUDButton hudButton;

    private float timer;
    private bool roboOn;
    private bool warnStarted;
    /// <summary>
    /// How many seconds before the end the warning starts. OnPostLoad sets it to the timeout clip
    /// length minus 0.1 s.
    /// </summary>
    private float timeoutAnimationLength;
    /// <summary>
    /// Only a default value: Awake overwrites it from NewDate.RoboInvincibility.
    /// </summary>
    private float roboInvincibilityTime = 20;
    private InfoMessage message;
    public GameObject playerPowerUpEffect;



    void Start()
    {
        message = InfoMessage.GetInstance();

        musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MusicController>();
    }

    void Awake()
    {   
        // Paired with the unregister call in OnDestroy, so the callback is never left pointing at
        // a destroyed component.
        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);

        roboInvincibilityTime = NewDate.RoboInvincibility;
    }


    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }


    public void OnPostLoad()
    {
        // Example: a 2.1 s clip gives 2.0, so with a 20 s duration the warning starts once timer
        // passes 18. If this method never runs, the value stays 0, and the warning and the end
        // fall on the same frame.
        timeoutAnimationLength = roboFlashTimeout.length - 0.1f;

        if (playerObject == null)
        {
            playerObject = CachedUniqueTagObjectMap.GetObject("Player");
        }

        if (playerModelObject == null)
        {
            playerModelObject = CachedUniqueTagObjectMap.GetObject("HeroModel");
        }

        if (armourController == null && playerObject != null)
        {
            armourController = playerObject.GetComponent<PlayerArmourController>();
        }

        if (playerAnimation == null && playerObject != null)
        {
            playerAnimation = playerObject.GetComponent<PlayerAnimation>();
        }
    }


    /// <summary>
    /// Only clears roboOn. Update then stops counting, but the armour, the blink and the music are
    /// left as they are.
    /// </summary>
    public void ResetPowerUp()
    {
        roboOn = false;
    }

    /// <summary>
    /// Repeats the lookups from OnPostLoad, without the clip length, on every frame. This lets the
    /// references fill in if the tagged objects appear after the post-load message. Each lookup
    /// runs only while its field is still null.
    /// </summary>
    void CheckPlayer()
    {
        if (playerObject == null)
        {
            playerObject = CachedUniqueTagObjectMap.GetObject("Player");
        }

        if (playerModelObject == null)
        {
            playerModelObject = CachedUniqueTagObjectMap.GetObject("HeroModel");
        }

        if (armourController == null && playerObject != null)
        {
            armourController = playerObject.GetComponent<PlayerArmourController>();
        }

        if (playerAnimation == null && playerObject != null)
        {
            playerAnimation = playerObject.GetComponent<PlayerAnimation>();
        }
    }

    void Update()
    {
        CheckPlayer();

        if (roboOn)
        {
            timer += Time.deltaTime;

            // The warning is checked before the end, so both can run on the same frame.
            // warnStarted makes the warning fire at most once for each activation.
            if (timer > roboInvincibilityTime - timeoutAnimationLength && warnStarted == false)
            {
                RoboWarnTimeout();
            }

            if (timer > roboInvincibilityTime)
            {
                RoboInvincibilityOver();
            }

            // Shows the seconds left. This line also runs on the frame that ends the effect, so
            // the value shown there is slightly below zero.
            hudButton.SetTimer(roboInvincibilityTime - timer);
        }
    }


    /// <summary>
    /// A use while the effect is already on skips the activation effects and only restarts timer,
    /// which gives a fresh full duration.
    /// </summary>
    void OnUseItem()
    {
        if (roboOn == false)
        {
            // If off then proper activation and effects
            armourController.ActivateRoboKevlar();

            if (!playerAnimation.Blocking)
            {
                playerAnimation.PlayAnimation(PlayerAnimation.PlayerAnimationType.NewWeapon, false);
            }

            if (playerPowerUpEffect != null)
            {
                ObjectPoolManager.InstantiatePooled(playerPowerUpEffect, armourController.KevlarParticlesSpawn.position, armourController.KevlarParticlesSpawn.rotation);
            }

            invincibilityEffect.animationClip = roboFlashOn;
            // Renderers are collected again at each blink, so any child renderers added since the
            // last blink are included.
            invincibilityEffect.targets = playerModelObject.GetComponentsInChildren<Renderer>();
            invincibilityEffect.StartBlink();

            musicController.CutToNewTrack(roboMusic, true);

            warnStarted = false;
        }

        // Reported on every use, including uses that only extend an effect that is already
        // running.
        InGameAchievementManager.ReportAchievement("robo_mayhem", 1);

        // Anyway set it active and timer to 0
        roboOn = true;
        timer = 0;

        hudButton.SetTimer(roboInvincibilityTime - timer);
    }

    void RoboWarnTimeout()
    {
        // Set before the null checks, so the warning is tried only once even when the effect or
        // the armour is missing.
        warnStarted = true;
        if (invincibilityEffect != null && armourController != null)
        {
            // The blink and the music fade happen only if the armour is still active.
            if (armourController.RoboKevlarActive())
            {
                invincibilityEffect.animationClip = roboFlashTimeout;
                invincibilityEffect.targets = playerModelObject.GetComponentsInChildren<Renderer>();
                invincibilityEffect.StartBlink();
                musicController.FadeInDefaultTrack();
            }
        }
    }


    void RoboInvincibilityOver()
    {
        armourController.DeactiveRoboKevlar();

        // Sent to every component on this object. DontRequireReceiver means nothing fails when no
        // component handles it.
        SendMessage("OnItemUseOver", SendMessageOptions.DontRequireReceiver);

        roboOn = false;
    }
}
