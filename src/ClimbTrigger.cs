/*
 * Moves the player onto a climb when the player's rigidbody enters this trigger. OnTriggerEnter
 * checks the player tag, the activated flag and the current climbing state, then zeroes the body's
 * velocity, plays the climb animation and blends the hero to the attach point. It schedules
 * FinishClimb for when the animation time runs out, and FinishClimb undoes the climbing state and
 * the roll landing change.
 */
using UnityEngine;

public class ClimbTrigger : MonoBehaviour
{
        public Transform attachPoint;
        public float blendToAttachPointTime = 0.2f;
        public bool activated = true;
 
        GameObject heroObject;
        PlayerAnimation playerAnimation;
        PlayerMovement playerMovement;
        PlayerRollLanding playerRollLanding;
       
        void Awake(){
                heroObject = CachedUniqueTagObjectMap.GetObject("Player");
                playerAnimation = heroObject.GetComponent<PlayerAnimation>();
                playerMovement = heroObject.GetComponent<PlayerMovement>();
                playerRollLanding = heroObject.GetComponent<PlayerRollLanding>();
        }
       
        void OnTriggerEnter(Collider collider){
			
                // Only a collider whose attached rigidbody is tagged Player starts a climb.
                if(collider.attachedRigidbody.tag != "Player"){
                        return;
                }
				if(!activated){
					return;
				}	
				//The player can't start a new climb while he is climbing
				if (playerMovement.IsClimbing())
				{
					return;
				}
                // Climbing stays on and roll landing stays off until FinishClimb restores both.
                playerMovement.SetClimbing(true);
                playerRollLanding.enabled = false;
               
                
                float time = 0.0f;
            
                // The body stops so it does not keep moving while it is blended.
                collider.attachedRigidbody.velocity = Vector3.zero;
                // The value CrossFadeAnimation returns becomes the delay before FinishClimb.
                time = playerAnimation.CrossFadeAnimation(PlayerAnimation.PlayerAnimationType.Climb,false);
               
                // Only x and y come from the attach point; the hero keeps its own z and rotation.
                StartCoroutine(BlendPosition.BlendNodeToTargetWorld(heroObject.transform,
                                                                                  new Vector3(attachPoint.position.x,attachPoint.position.y,heroObject.transform.position.z),
                                                                                                                heroObject.transform.rotation,blendToAttachPointTime));
               
                InGameAchievementManager.ReportAchievement("climber",1);
                // Cancelling first leaves one pending FinishClimb, so an earlier call cannot end
                // this climb early.
                CancelInvoke("FinishClimb");
                Invoke("FinishClimb",time);
        }
       
        void FinishClimb(){
                playerMovement.SetClimbing(false);
                playerRollLanding.enabled = true;
        }
}
