/*
 * Armour pickup that gives the player kevlar first and a helmet second, choosing the pickupMessage
 * text and the effect spawn point to match. The player's armour controller and animation are
 * cached in the post-load step. PickedUpSpecific, called from the base PickupItem flow, applies
 * the armour, plays the new-weapon animation unless animation is blocking, and spawns a pooled
 * effect attached to the player.
 */
using UnityEngine;

public class PickupArmour : PickupItem 
{	
	/// <summary>
	/// Text used for pickupMessage when the helmet is given; an empty or null value keeps the
	/// current pickupMessage.
	/// </summary>
	public string helmetMessage = "Helmet";
	public string kevlarMessage = "Kevlar";
	public GameObject armourAddedEffect;
			
	private PlayerArmourController playerArmourController;
	private PlayerAnimation playerAnimation;
	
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
			playerArmourController = playerObject.GetComponent<PlayerArmourController>();
			playerAnimation = playerObject.GetComponent<PlayerAnimation>();
		}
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
		// Without an armour controller on the player, no armour is granted.
		if( playerArmourController != null )
		{	
			InGameAchievementManager.ReportAchievement( "armour_pickup", 1 );
			
			Transform spawnPoint = playerArmourController.transform;
			
			// check if we have any already and use the appropriate message if so.
			if( !playerArmourController.HasKevlar() )
			{
				if( kevlarMessage != null && kevlarMessage != string.Empty )
				{
					pickupMessage = kevlarMessage;
				}
				
				// Kevlar always comes first; a helmet is only given once kevlar is on and
				// Store.TaoZhuangNumber is greater than 2, and when neither applies the message is
				// cleared.
				playerArmourController.PutOnKevlar();
				spawnPoint = playerArmourController.KevlarParticlesSpawn;
			}
			else if( !playerArmourController.HasHelmet() && Store.TaoZhuangNumber > 2 )
			{
				if( helmetMessage != null && helmetMessage != string.Empty )
				{
					pickupMessage = helmetMessage;
				}
				playerArmourController.PutOnHelmet();
				spawnPoint = playerArmourController.HelmetParticlesSpawn;
			}
			else
			{
				// already has both kevlar and helmet, don't display the message
				pickupMessage = string.Empty;
			}			
		
			// don't allow grenades/guns to switch in/out mid-action
			if( !playerAnimation.Blocking )
			{
				playerAnimation.PlayAnimation( PlayerAnimation.PlayerAnimationType.NewWeapon, false );
			}
			
			// instantiate the effect to play over player, rather than at original object so we get fx when not visible
			if( armourAddedEffect != null )
			{
				// Spawn point is the controller's transform unless a kevlar or helmet spawn was
				// chosen above; parenting to the controller makes the effect follow the player.
				GameObject effect	= ObjectPoolManager.InstantiatePooled( armourAddedEffect, spawnPoint.position, spawnPoint.rotation );
				effect.transform.parent = playerArmourController.transform;
			}
		}	
	}
}
