/*
 * Spawns a shower of coin pickups that together hold a reward and shows the total on a text mesh.
 * Initialise must run before spawning so the value is split across the coins.
 */
using UnityEngine;

public class BonusCoinsRewardCallout : SpawnObject 
{
	public TextMesh coinValueText;

	private int coins;

	public int maxCount;

	private bool useCoinMint;
	private int usedCoinValue;

	private int valuePerSpawnedCoin;

	private int leftOverCoins;

	private int coinCount;

	private bool first = true;

	public void Initialise(int _coins, bool _useCoinMint)
	{
		coinCount = 0;

		useCoinMint = _useCoinMint;

		coins = _coins;

		first = true;

		count = maxCount;
		if (useCoinMint)
		{
			int coinMint = Wallet.GetCoinMintValue();
			usedCoinValue = coins * coinMint;
			
			count = count * coinMint;
		}
		else
		{
			usedCoinValue = coins;
		}
		
		// Splits the value evenly and gives the remainder to the first coin: 103 coins over 10
		// spawns gives 10 each plus 3 extra on the first. With fewer coins than spawns, e.g. 4
		// over 10, each coin is worth 1 and only 4 are spawned.
		valuePerSpawnedCoin = usedCoinValue / count;
		leftOverCoins = usedCoinValue % count;
		
		if (valuePerSpawnedCoin == 0)
		{
			count = leftOverCoins;
			valuePerSpawnedCoin = 1;
			leftOverCoins = 0;
		}
		
		coinValueText.text = "r" + usedCoinValue.ToString();

	}

	// Update is called once per frame
	public override void Update () 
	{
		base.Update();
	}

	public void Spawn(Transform coinSpawn)
	{
		spawnTransform = coinSpawn;
		Spawn ();
	}

	public override GameObject Spawn()
	{
		GameObject spawned = base.Spawn();

		PickupBonusCoinSingle pickup = spawned.GetComponent<PickupBonusCoinSingle>();

		if (pickup != null)
		{
			if (first)
			{
				first = false;
				pickup.coinValue = valuePerSpawnedCoin + leftOverCoins;
			}
			else
			{
				pickup.coinValue = valuePerSpawnedCoin;
			}

		}

		//auto pickup this coin
		spawned.SendMessage("AutoPickup", coinCount, SendMessageOptions.DontRequireReceiver);
		++coinCount;

		return spawned;
	}

}
