/*
 * Reports achievements when the object this sits on is killed by a player weapon, judging each
 * kill by the player's movement state, armour, jumping, weapon, damage type, bonus bullets and
 * hero time. Awake registers OnPostLoad with InitialisationController, and OnDestroy unregisters
 * it. OnPostLoad caches the player's PlayerMovement and PlayerArmourController and resets the
 * shared redCount. Start gives each instance a reddyID built from the loaded level and redCount,
 * and OnDamaged passes that ID with "reddy_for_action".
 */
using UnityEngine;

public class CharlieKillAchievements : MonoBehaviour {
	
	public bool reddy = false;
	/// <summary>
	/// Stays -1 until Start runs, and OnDamaged skips the reddy report while it is -1.
	/// </summary>
	private int reddyID = -1;
	public string spacificCharlieAchievementID = string.Empty;
	
	private HeroTime heroTime;
	private PlayerArmourController playerArmourController;
	private PlayerMovement playerMovement;

	/// <summary>
	/// Shared by all instances: Start reads then increments it, and OnPostLoad sets it back to 0,
	/// so IDs count up from wherever the last reset left it.
	/// </summary>
	private static int redCount = 0;

	private void Awake(){

		// PostLoad will be called after the InitialisationController has called the initilise on all of the singleton objects
		// its needed because we are refeing to objects that were created after this ones awake function was called.
		InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );

		heroTime = HeroTime.GetInstance();
	}

	private void Start(){
		// Level index times 1000 plus the running count, e.g. level 3 with redCount 2 gives 3002,
		// so IDs stay distinct per level while fewer than 1000 instances start between resets.
		reddyID = ( Application.loadedLevel * 1000 ) + CharlieKillAchievements.redCount;
		CharlieKillAchievements.redCount++;
	}

	void OnDestroy(){
		InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
	}

	public void OnPostLoad(){

		CharlieKillAchievements.redCount = 0;

		GameObject player = CachedUniqueTagObjectMap.GetObject("Player");
		this.playerMovement = player.GetComponent<PlayerMovement>();
		this.playerArmourController = player.GetComponent<PlayerArmourController>();

	}
	
	void OnDamaged(Health.OnDamagedParameters parameters){

		// Ignores hits that did not kill, and kills whose weapon type is None.
		if( parameters.killed == false || parameters.weaponType == PlayerGun.WeaponType.None ) return;

		// give achievements for killing a charlie
		if( this.playerMovement.State == PlayerMovement.MovementState.Run ) {
			InGameAchievementManager.ReportAchievement( "run_n_gun_1" );
		}

		if( parameters.playerJumping ) {
			InGameAchievementManager.ReportAchievement( "jump_n_gun_1" );
		}

		if( playerArmourController.HasArmour() == false ) {
			InGameAchievementManager.ReportAchievement( "sgt_six_pack" );
		}

		// Needs the reddy flag, a levels type other than Arena and an ID already assigned by
		// Start.
		if( this.reddy && GameModeManager.GetLevelsType() != GameModeSettings.LevelsType.Arena && reddyID != -1 ) {
			InGameAchievementManager.ReportAchievement( "reddy_for_action", reddyID );
		}
	
		// Reported on every weapon kill that passes the guard above.
		InGameAchievementManager.ReportAchievement( "anvil_of_justice" );

		// weapon achievements
		string weaponCharlieAchievementID = string.Empty;
		// Maps the weapon to its achievement ID, and paired enum values such as Pistol and
		// PistolSilenced share one ID; types not listed leave the ID as string.Empty, which is
		// still passed to the report below.
		switch( parameters.weaponType ) {
			case PlayerGun.WeaponType.Pistol:
			case PlayerGun.WeaponType.PistolSilenced:		
				weaponCharlieAchievementID = "pistolero";
				break;

			case PlayerGun.WeaponType.Uzi:					
				weaponCharlieAchievementID = "gangsta";
				break;
				
			case PlayerGun.WeaponType.Magnum:				
				weaponCharlieAchievementID = "revolver";
				break;

			case PlayerGun.WeaponType.P90:
			case PlayerGun.WeaponType.P90Silenced:			
				weaponCharlieAchievementID = "professional";
				break;
				
			case PlayerGun.WeaponType.Sniper:				
				weaponCharlieAchievementID = "sniper";
				break;
				
			case PlayerGun.WeaponType.AutomaticSniper:		
				weaponCharlieAchievementID = "dak_dak";
				break;
				
			case PlayerGun.WeaponType.GrenadeLauncher:		
				weaponCharlieAchievementID = "terminated";
				break;

			case PlayerGun.WeaponType.AutomaticGrenadeLauncher:			
				weaponCharlieAchievementID = "terminated_2";
				break;
				
			case PlayerGun.WeaponType.LightMachineGun:		
				weaponCharlieAchievementID = "rampage";
				break;
				
			case PlayerGun.WeaponType.PlasmaRifle:			
				weaponCharlieAchievementID = "disco_tech";
				break;

			case PlayerGun.WeaponType.Rifle:	
			case PlayerGun.WeaponType.RifleSilenced:		
				weaponCharlieAchievementID = "rifleman";
				break;
				
			case PlayerGun.WeaponType.Shotgun:				
				weaponCharlieAchievementID = "boomstick";
				break;
				
			case PlayerGun.WeaponType.Bazooka:				
				weaponCharlieAchievementID = "giblets";
				break;

			case PlayerGun.WeaponType.AutomaticShotgun:		
				weaponCharlieAchievementID = "splat";
				break;

			case PlayerGun.WeaponType.MiniGun:				
				weaponCharlieAchievementID = "swiss_cheese";
				break;
				
			case PlayerGun.WeaponType.Quadzooka:			
				weaponCharlieAchievementID = "commando";
				break;
				
			case PlayerGun.WeaponType.Grenade:				
				weaponCharlieAchievementID = "pinball";
				break;

			case PlayerGun.WeaponType.Barrel:				
				weaponCharlieAchievementID = "bbq";
				break;
				
			case PlayerGun.WeaponType.ChickenLauncher:		
				weaponCharlieAchievementID = "chicken_cannon";
				break;
				
			case PlayerGun.WeaponType.AirStrikeBomb:		
				weaponCharlieAchievementID = "air_stirke_kill_1";
				break;
		}
		
		InGameAchievementManager.ReportAchievement( weaponCharlieAchievementID );

		// Silenced weapons earn this on top of their weapon-family ID from the switch.
		if( parameters.weaponType == PlayerGun.WeaponType.PistolSilenced
			|| parameters.weaponType == PlayerGun.WeaponType.RifleSilenced
			|| parameters.weaponType == PlayerGun.WeaponType.P90Silenced ) {
			InGameAchievementManager.ReportAchievement( "dead_silent" );
		}

		// Per-object extra achievement set in the field, where an empty string means none.
		if( spacificCharlieAchievementID != string.Empty ) {
			InGameAchievementManager.ReportAchievement( spacificCharlieAchievementID );	
		}

		if( parameters.damageType == Health.DamageType.Explosion ) {
			InGameAchievementManager.ReportAchievement( "explosives_1" );
		}

		if( parameters.bonusBulletsActive ) {
			InGameAchievementManager.ReportAchievement( "super_ammo_kill" );
		}

		// Only counted when a HeroTime was cached in Awake and it reports active.
		if( heroTime != null && heroTime.Active() ) {
			InGameAchievementManager.ReportAchievement( "hero_time_kill" );
		}

	}
}
