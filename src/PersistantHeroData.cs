using UnityEngine;

// This class maintains the persistant data for a player between level loads.
// For instance when powerups are kept active and the next level loads, this class
// actively persists the armour state, conforming to the powerup expectations

public class PersistantHeroData : MonoBehaviour 
{
	bool persist = false;
	
	bool hasHelmet = false;
	bool hasKelar = false;
	bool roboKevlarActive = false;
	
	// Refactor - these should not be Sent Messages since it is rigid refactoring unsafe (i.e previously named methods)
	
	void OnRetainData()
	{
		// Optimisation : tag ref could be passed with message
		GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
		PlayerArmourController playerArmourController = player.GetComponent<PlayerArmourController>();
		
		this.hasHelmet = playerArmourController.HasHelmet();
		this.hasKelar = playerArmourController.HasKevlar();
		this.roboKevlarActive = playerArmourController.RoboKevlarActive();
		
		persist = true;
	}
	
	void OnRetainPowerupsOnlyData()
	{
		// Optimisation : tag ref could be passed with message
		GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
		PlayerArmourController playerArmourController = player.GetComponent<PlayerArmourController>();
		
		this.hasHelmet = true;
		this.hasKelar = true;
		this.roboKevlarActive = playerArmourController.RoboKevlarActive();
		
		persist = true;
	}
	
	void OnDoNotRetainData()
	{
		this.persist = false;
		
		GameObject heroTimeButtonObject = CachedUniqueTagObjectMap.GetObject("HeroTimeButton");
		if(heroTimeButtonObject != null)
		{
			HeroTime heroTime = heroTimeButtonObject.GetComponent<HeroTime>();
			ConsumableItemHUDButton heroTimeButton = heroTimeButtonObject.GetComponent<ConsumableItemHUDButton>();
			
			heroTime.ResetPowerUp();
			heroTimeButton.ResetButton();
		}
		
		GameObject airStrikeButtonObject = CachedUniqueTagObjectMap.GetObject("AirStrikeButton");
		if(airStrikeButtonObject != null)
		{
			AirStrike airStrike = airStrikeButtonObject.GetComponent<AirStrike>();
			ConsumableItemHUDButton airStrikeButton = airStrikeButtonObject.GetComponent<ConsumableItemHUDButton>();
			
			airStrike.ResetPowerUp();
			airStrikeButton.ResetButton();
		}
	
		GameObject roboMayhemButtonObject = CachedUniqueTagObjectMap.GetObject("RoboMayhemButton");
		if(roboMayhemButtonObject != null)
		{
			RoboInvicibility roboInvicibility = roboMayhemButtonObject.GetComponent<RoboInvicibility>();
			ConsumableItemHUDButton roboInvicibilityButton = roboMayhemButtonObject.GetComponent<ConsumableItemHUDButton>();
			
			roboInvicibility.ResetPowerUp();
			roboInvicibilityButton.ResetButton();
		}
		
		GameObject superAmmoButtonObject = CachedUniqueTagObjectMap.GetObject("SuperAmmoButton");
		if(superAmmoButtonObject != null)
		{
			BonusBullets bonusBullets = superAmmoButtonObject.GetComponent<BonusBullets>();
			ConsumableItemHUDButton bonusBulletsButton = superAmmoButtonObject.GetComponent<ConsumableItemHUDButton>();

			bonusBullets.ResetPowerUp();
			bonusBulletsButton.ResetButton();
		}
	}

    // Refactor, this can be potentially enormous! when other hero data is persisted it might be in the realm of pointers!
    void OnPersistData()
    {
        if (this.persist)
        {
            if (PlayerPrefs.HasKey("TaoZhuangNumber"))
            {
                Store.TaoZhuangNumber = PlayerPrefs.GetInt("TaoZhuangNumber");
            }
            GameObject go = CachedUniqueTagObjectMap.GetObject("Player");
            PlayerArmourController playerArmourController = go.GetComponent<PlayerArmourController>();
            Health playerHealth = go.GetComponent<Health>();

            // persist after initialisation's post load events have occurred
            playerArmourController.Initialise();

            if (this.hasHelmet && Store.TaoZhuangNumber > 2)
            {
                playerArmourController.PutOnHelmet();
                // correct extra health since it's only really added via additional starting health numbers

                // could be a bug where additional hits are added each level loads the helmet
                // if the helmet remains in play if that is possible.
                playerHealth.startingHealth += 1;
            }

            if (this.hasKelar)
            {
                playerArmourController.PutOnKevlar();
                // corrects extra health since it's only really added via additional starting health numbers
                playerHealth.startingHealth += 1;
            }

            if (this.roboKevlarActive)
            {
                playerArmourController.ActivateRoboKevlar();
            }

            playerArmourController.useStartingArmour = false;
        }

        this.persist = false;
    }
}
