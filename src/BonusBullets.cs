/*
 * A timed power-up that turns on the player's bonus bullets when the item is used and turns them
 * off once bonusBulletTime seconds pass, updating the HUD button's countdown each frame. Player
 * components are looked up after each load through the late post-load callback, which also
 * reapplies bonus bullets if they were active. When time runs out it sends OnItemUseOver to this
 * object.
 */
using UnityEngine;

public class BonusBullets : MonoBehaviour
{
	private PlayerShooting playerShooting;
	private PlayerAnimation playerAnimation;
	public ConsumableItemHUDButton hudButton;
	private float timer;
	private bool bonusBulletsOn;
	public GameObject playerPowerUpEffect;
	private InfoMessage message;
	private float bonusBulletTime = 20f;

	void Start ()
	{
		message = InfoMessage.GetInstance();
	}

	void Awake ()
	{
		InitialisationController.RegisterLatePostLoadMessageObject(new System.Action(OnPostLoad));
		// The default of 20 seconds is replaced by NewDate.bonusBulletTime on Awake.
		bonusBulletTime = NewDate.bonusBulletTime;
	}

	void OnDestroy ()
	{
		InitialisationController.UnregisterPostLoadMessageObject(new System.Action(OnPostLoad));
	}

	private void CheckPlayerComp()
	{
		GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
		if (player != null && playerShooting == null)
			playerShooting = player.GetComponent<PlayerShooting>();

		if (player != null && playerAnimation == null)
			playerAnimation = player.GetComponent<PlayerAnimation>();

		//restore bonus bullets on the player after a load
		if (bonusBulletsOn && playerShooting != null)
			playerShooting.ActivateBonusBullets();
	}

	public void OnPostLoad()
	{
		CheckPlayerComp();
	}

	public void ResetPowerUp()
	{
		bonusBulletsOn = false;
	}

	void Update ()
	{
		if (bonusBulletsOn)
		{
			timer += Time.deltaTime;
			// The check runs before SetTimer, so on the frame the bonus ends the HUD can receive a
			// small negative value, e.g. 20 - 20.01 = -0.01.
			if (timer > bonusBulletTime)
				BonusOver();

			hudButton.SetTimer(bonusBulletTime - timer);
		}
	}

	private void OnUseItem()
	{
		// Activation and the effect happen only on the first use; another use while the bonus is
		// active only restarts the timer below.
		if (!bonusBulletsOn)
		{
			playerShooting.ActivateBonusBullets();
			if (playerPowerUpEffect != null)
			{
				ObjectPoolManager.InstantiatePooled(playerPowerUpEffect,
				                                    playerShooting.CurrentGun.transform.position,
				                                    playerShooting.CurrentGun.transform.rotation);
			}
			bonusBulletsOn = true;
		}

		if (!playerAnimation.Blocking)
			playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.NewWeapon, false);

		//using the item again restarts the timer
		timer = 0f;
		hudButton.SetTimer(bonusBulletTime - timer);
		InGameAchievementManager.ReportAchievement("super_ammo", 1);
	}

	private void BonusOver()
	{
		if (playerShooting != null)
			playerShooting.DeactivateBonusBullets();

		bonusBulletsOn = false;
		SendMessage("OnItemUseOver", SendMessageOptions.DontRequireReceiver);
	}
}
