/*
 * Turns the assigned clips into an array of names, one slot for each PlayerAnimationType. The
 * array is built in Awake and read through Aniamtions by PlayerAnimation.SetStateAnimations, which
 * skips null entries. This lets a set override only the slots it assigns.
 */
using UnityEngine;

public class PlayerAnimationSet : MonoBehaviour 
{
	public string animationSetName = string.Empty;
	
	string[] animations;
	
	public string[] Aniamtions
	{
		get { return animations; }
	}

	void Awake()
	{
		// The array is sized to Count so it lines up index for index with PlayerAnimation's own
		// array; each unassigned clip leaves its slot null.
		animations = new string [(int)PlayerAnimation.PlayerAnimationType.Count];

		if(idleAnimation != null) 	 	animations[(int)PlayerAnimation.PlayerAnimationType.Idle] 		= idleAnimation.name;
		if(throwAnimation != null) 		animations[(int)PlayerAnimation.PlayerAnimationType.Throw] 		= throwAnimation.name;
		if(aimAnimation != null) 		animations[(int)PlayerAnimation.PlayerAnimationType.Aim] 		= aimAnimation.name; 
		if(reloadAnimation != null) 		animations[(int)PlayerAnimation.PlayerAnimationType.Reload] 	= reloadAnimation.name; 
		if(deathAnimation != null) 		animations[(int)PlayerAnimation.PlayerAnimationType.Death] 		= deathAnimation.name; 
		if(respawnAnimation != null) 	animations[(int)PlayerAnimation.PlayerAnimationType.Respawn] 	= respawnAnimation.name; 
		if(jumpAnimation != null) 		animations[(int)PlayerAnimation.PlayerAnimationType.Jump] 		= jumpAnimation.name; 
		if(climbAnimation != null) 		animations[(int)PlayerAnimation.PlayerAnimationType.Climb]		= climbAnimation.name; 
		if(rollAnimation != null) 		animations[(int)PlayerAnimation.PlayerAnimationType.Roll] 		= rollAnimation.name; 
		if(newWeaponAnimation != null) 	animations[(int)PlayerAnimation.PlayerAnimationType.NewWeapon] 	= newWeaponAnimation.name;
		if(coverBored!= null) 			animations[(int)PlayerAnimation.PlayerAnimationType.CoverBored] = coverBored.name;
		if(jumpShoot != null)			animations[(int)PlayerAnimation.PlayerAnimationType.JumpShoot] = jumpShoot.name;
		if(cartwheel != null)			animations[(int)PlayerAnimation.PlayerAnimationType.Cartwheel] = cartwheel.name;
		           
		// Order does not matter here, since each clip is written to the index of its own type.
		if(specialAnimation != null) 	animations[(int)PlayerAnimation.PlayerAnimationType.Special] 	= specialAnimation.name;
	}
	
	/// <summary>
	/// Only the clip names are used; PlayerAnimation looks up states by name, so each clip must
	/// also exist as a state on its Animation component, or plays of that type do nothing.
	/// </summary>
	public AnimationClip idleAnimation,
	                     throwAnimation,
	                     aimAnimation,
	                     reloadAnimation,
	                     deathAnimation,
	                     respawnAnimation,
	                     jumpAnimation,
	                     climbAnimation,
	                     rollAnimation,
	                     newWeaponAnimation,
	                     coverBored,
	                     jumpShoot,
	                     cartwheel,
	                     specialAnimation;
}
