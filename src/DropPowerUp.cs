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
	
	private Transform GetChildTransformByName(Transform tr, string name)
	{
		Transform transform = null;
		for (int i = 0; i < tr.childCount; i++)
		{
			if (tr.GetChild(i).name == name)
			{
				return tr.GetChild(i);
			}
			transform = GetChildTransformByName(tr.GetChild(i), name);
			if (transform != null)
			{
				return transform;
			}
		}
		return transform;
	}


	public override void Drop ()
	{
		float value = UnityEngine.Random.value;
		float num = 0f;
		for (int i = 0; i < this.powerUps.Length; i++)
		{
			if (this.powerUps[i].chance + num >= value)
			{
				if ((this.powerUps[i].powerUp == this.airStrike) && ((this.hudButton != null) && !this.hudButton.CanUseAirStrike()))
				{
					continue;
				}
				int num1 = 0;
				
				if (GameModeManager.GetGameMode() == GameModes.Timebomb)
				{
					if ((this.powerUps[i].timeBombQuantityId == 0) && this.GetChildTransformByName(this.transform, "CharlieHat") && this.GetChildTransformByName(this.transform, "CharlieHat").gameObject.activeSelf)
					{
						num1 = NewDate.TimeBombCoinDropProbability[4];
					}
					else
					{
						num1 = NewDate.TimeBombCoinDropProbability[this.powerUps[i].timeBombQuantityId];
					}
					if (num1 > 5)
					{
						Wallet.AddCoins(num1 - 5, false);
						num1 = 5;
					}
				}
				else
				{
					num1 = this.powerUps[i].quantity;
				}

				bool isCoin = (this.powerUps[i].powerUp == this.coin);
				if (isCoin && this.useCoinMint)
				{
					num1 *= Wallet.GetCoinMintValue();
				}
				
				for (int j = 0; j < num1; j++)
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
				break;
			}
			num += this.powerUps[i].chance;
		}
	}


}
