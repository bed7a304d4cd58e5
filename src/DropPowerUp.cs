/*
 * Picks one power-up entry by weighted chance and spawns a number of its prefab. Awake registers
 * OnPostLoad, which finds the air-strike HUD button by tag, and OnDestroy unregisters it. In
 * Timebomb mode the count comes from a table. Coin counts can be multiplied by the mint value, and
 * spawned coins can be sent an auto-pickup message.
 */
using System;
using UnityEngine;

public class DropPowerUp : DropItem
{
	private ConsumableItemHUDButton hudButton;
	
	[Serializable]
	public class PowerUpDropChance
	{
		public GameObject powerUp;
		public float chance;
		public int quantity = 1;
		public int timeBombQuantityId = 0;
		public int timeBombQuantity = 10;
	}
	
	public GameObject airStrike;
	public PowerUpDropChance[] powerUps;
	public GameObject coin;
	
	public string airStrikeTag = "AirStrikeButton";
	
	public bool useCoinMint = true;
	
	public override void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);

		base.Awake();
	}

	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}

	public void OnPostLoad()
	{
		GameObject goAirStrikeButton = CachedUniqueTagObjectMap.GetObject(airStrikeTag);
		
		hudButton = goAirStrikeButton.GetComponent<ConsumableItemHUDButton>();
	}
	
	/// <summary>
	/// Searches depth-first through descendants, not the parent itself, and returns the first child
	/// with the name, or null if none matches.
	/// </summary>
	private Transform GetChildTransformByName(Transform parent, string name)
	{
		Transform found = null;
		for (int i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).name == name)
			{
				return parent.GetChild(i);
			}
			found = GetChildTransformByName(parent.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return found;
	}


	public override void Drop ()
	{
		float value = UnityEngine.Random.value;
		float cumulativeChance = 0f;
		for (int i = 0; i < this.powerUps.Length; i++)
		{
			// Chances accumulate in order: with 0.2 and 0.3, a roll of 0.35 skips the first and
			// picks the second. If the roll exceeds the total, nothing drops.
			if (this.powerUps[i].chance + cumulativeChance >= value)
			{
				// A skipped air strike does not add its chance, so the next entry's range starts
				// where the air strike's began.
				if ((this.powerUps[i].powerUp == this.airStrike) && ((this.hudButton != null) && !this.hudButton.CanUseItem()))
				{
					continue;
				}
				int dropCount = 0;
				
				if (GameModeManager.GetGameMode() == GameModes.Timebomb)
				{
					// An active descendant named "CharlieHat" switches entries with id 0 to table
					// index 4.
					if ((this.powerUps[i].timeBombQuantityId == 0) && this.GetChildTransformByName(this.transform, "CharlieHat") && this.GetChildTransformByName(this.transform, "CharlieHat").gameObject.activeSelf)
					{
						dropCount = NewDate.TimeBombCoinDropProbability[4];
					}
					else
					{
						dropCount = NewDate.TimeBombCoinDropProbability[this.powerUps[i].timeBombQuantityId];
					}
					// At most five are spawned, and the rest go straight to the wallet: 8 gives 3
					// coins added and 5 spawned.
					if (dropCount > 5)
					{
						Wallet.AddCoins(dropCount - 5, false);
						dropCount = 5;
					}
				}
				else
				{
					dropCount = this.powerUps[i].quantity;
				}

				bool isCoin = (this.powerUps[i].powerUp == this.coin);
				if (isCoin && this.useCoinMint)
				{
					// The mint multiplier is applied after the cap of five, so more than five
					// coins can still spawn.
					dropCount *= Wallet.GetCoinMintValue();
				}
				
				for (int j = 0; j < dropCount; j++)
				{
					GameObject go = this.Drop(this.powerUps[i].powerUp);
					if(isCoin)
					{
						if(this.autoPickupCoins || this.autoPickupCoinsOverride)
						{
							go.SendMessage("AutoPickup", j, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
				// Stops after the first chosen entry, so one roll never drops two kinds.
				break;
			}
			cumulativeChance += this.powerUps[i].chance;
		}
	}


}
