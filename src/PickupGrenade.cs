/*
 * Grenade pickup that switches the player from shooting to holding a grenade. The player's
 * shooting, grenade and movement components are cached after load. PickedUp refuses the pickup
 * while the movement state is anything but Cover or a grenade is already held. Otherwise it hands
 * off to the base flow, which calls PickedUpSpecific.
 */
using UnityEngine;

public class PickupGrenade : PickupItem 
{		
	private PlayerShooting playerShooting;
	private PlayersGrenade playerGrenade;
	private PlayerMovement playerMovement;		
	
	//---------------------------------------------------------------
    public override void Awake() 
	{
		base.Awake();
    }
	
	protected override void OnPostLoadSpecific()
	{
		// get the components on initialization to save doing it later
		GameObject playerObject = CachedUniqueTagObjectMap.GetObject( Tags.PLAYER );
		if( playerObject != null )
		{
			playerShooting	= playerObject.GetComponent<PlayerShooting>();
			playerGrenade	= playerObject.GetComponent<PlayersGrenade>();
			playerMovement  = playerObject.GetComponent<PlayerMovement>();
		}
		base.OnPostLoadSpecific();
	}
	
	//---------------------------------------------------------------
	public override void PickedUp( GameObject effect1, GameObject effect2 )
	{
		// can only have one grenade at a time
		if( playerMovement.State != PlayerMovement.MovementState.Cover )
		{
			// A refused pickup changes nothing, so the item stays collectable for later.
			return;
		}
		
		if( playerGrenade.IsHoldingGrenade() )
		{
			return;
		}
		
		base.PickedUp( effect1, effect2 );
	}
	
	//---------------------------------------------------------------
	protected override void PickedUpSpecific( GameObject effect1Instance, GameObject effect2Instance )
	{		
		// put the player into a state to hold a grenade, store current powerups etc
		playerShooting.enabled = false;
		// Shooting is turned off before the gun is hidden and the grenade spawned.
		playerGrenade.enabled = true;
		
		playerShooting.HideGun();
		playerGrenade.SpawnGrenade();
	}
}
