/*
 * Promotion reward that adds freeCoins coins to the wallet when granted.
 */
using UnityEngine;

public class FreeCoins : PromotionReward {
	public int freeCoins = 500;
	
	public override void Reward()
	{
		Wallet.AddCoins( freeCoins, true );
	}
}
