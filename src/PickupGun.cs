/*
 * Weapon pickup that equips its weapon prefab on the player and crossfades to the new-weapon
 * animation unless animation is blocking. The player's shooting and animation components are
 * cached in the post-load step. UnlockScene reports which of three scene numbers applies to the
 * current content build.
 */
using UnityEngine;

public class PickupGun : PickupItem 
{	
	public string storeID = "pistol";	
	public GameObject weapon;
	
	public int unlockScene;
	public int unlockSceneLite;
	public int unlockScenePublisherDemo;
	
	private PlayerShooting playerShooting;
	private PlayerAnimation playerAnimation;
	
	/// <summary>
	/// Full content returns unlockScene, Lite returns unlockSceneLite, and every other content
	/// value returns unlockScenePublisherDemo.
	/// </summary>
	public int UnlockScene
	{
		get{
			switch( Contents.content ){
				case Content.Full:	return unlockScene;				
				case Content.Lite:	return unlockSceneLite;
				default:			return unlockScenePublisherDemo;
			}
		}
	}
	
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
			playerShooting 	= playerObject.GetComponent<PlayerShooting>();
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
		// With no shooting component on the player, the base flow still hides the item (unless
		// infinitePickups), but no weapon is equipped.
		if( playerShooting != null )
		{
			playerShooting.InitialiseGun( weapon );				
		
			// don't allow grenades/guns to switch in/out mid-action
			if( !playerAnimation.Blocking )
			{
				playerAnimation.CrossFadeAnimation( PlayerAnimation.PlayerAnimationType.NewWeapon, false );
			}		
		}
	}	
}
