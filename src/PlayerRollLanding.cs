using UnityEngine;

//Controls Whether Or Not To Play Rolls
public class PlayerRollLanding : MonoBehaviour {
    
    private GameObject heroObject;
    private PlayerAnimation playerAnimation;
    private PlayerShooting playerShooting;
    private PlayerMovement playerMovement;
		
		public float rollImpactForceThreshold = 1;
		
    // Use this for initialization
    void Awake () {
    heroObject = CachedUniqueTagObjectMap.GetObject("Player");

    // cache off the components we will access later this frame
    playerAnimation = heroObject.GetComponent<PlayerAnimation>();
    playerMovement = heroObject.GetComponent<PlayerMovement>();
    }
	
	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.GetComponent<Ground>() == null)
		{
			return;
		}
		
		if (playerMovement.State == PlayerMovement.MovementState.Cover)
		{
			return;
		}
		
		if(collision.relativeVelocity.y > rollImpactForceThreshold && this.enabled)
		{
			playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Roll, false);
            InGameAchievementManager.ReportAchievement("rolly_poley", 1);
		}
	}
}
