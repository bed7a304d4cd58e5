/*
 * Bonus coin pickup that, once collected, configures and spawns the BonusCoinsRewardCallout found
 * on the first pickup effect instance, using the coin amount and the useCointMint flag.
 */
using UnityEngine;

public class PickupBonusCoins : PickupItem 
{	
	public int coins;
	public bool useCointMint = true;
	
	//---------------------------------------------------------------
    public override void Awake() 
	{
		base.Awake();
    }
	
	protected override void OnPostLoadSpecific()
	{
		base.OnPostLoadSpecific();
	}
	
	//---------------------------------------------------------------
	public override void PickedUp()
	{
		base.PickedUp();
	}
	
	//---------------------------------------------------------------
	public override void Disable() 
	{
		base.Disable();
	}
	
	//---------------------------------------------------------------
	protected override void PickedUpSpecific( GameObject effect1Instance, GameObject effect2Instance )
	{
		BonusCoinsRewardCallout callout = effect1Instance.GetComponent<BonusCoinsRewardCallout>();
		if( callout != null )
		{
			// The callout is initialised with this pickup's values before Spawn is called; without
			// a callout component nothing happens.
			callout.Initialise( coins, useCointMint );
			callout.Spawn();
		}
	}
}
