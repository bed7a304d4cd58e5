/*
 * Single coin pickup that passes its coinValue to the CoinPickedUp component on the first pickup
 * effect instance, if that component is present. Every other step is the base PickupItem flow.
 */
using UnityEngine;

public class PickupBonusCoinSingle : PickupItem 
{	
	public int coinValue;
	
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
		// Only the first effect instance is read; the second is ignored.
		CoinPickedUp coins =  effect1Instance.GetComponent<CoinPickedUp>();
		if( coins != null )
		{
			coins.coinsValue = coinValue;
		}
	}
}
