/*
 * Plays a rank-up popup as a coroutine. It slides on showing the old rank's name and medal,
 * pauses, then switches to the new rank with an animation, sound and particles, pauses again and
 * slides off. Any input ends either pause early.
 */
using UnityEngine;
using System.Collections;

public class PromotionPopup : MonoBehaviour 
{
	public SlideOnOff slideOnOff;
	
	public AnimationClip rankUpAnimation;
	public AudioClip rankUpSound;
	
	public Renderer medalRenderer;
	public TextMesh rankTitleText;
	
	public SharedParticleEmitter emitOnce;
	
	private string rankUpAnimationName;
	
	void Awake()
	{
		rankUpAnimationName = rankUpAnimation.name;
	}
	
	public IEnumerator RankUp( int oldRank, int newRank )
	{
		// Set rank that player just unlocked
		rankTitleText.text = RankManager.GetRankName( oldRank );
		
		bool hurry = false;
		
        medalRenderer.material.SetTexture("_MainTex", RankManager.GetRankMedalTexture(oldRank));
		yield return new WaitForSeconds( slideOnOff.SlideOn() );
		
		float delay = 0.5f;
		
		// Counting down each frame with DeltaRealtime.deltaRealtimeCapped, rather than using
		// WaitForSeconds, lets the loop check for input every frame; a touch on the first frame
		// ends the 0.5 s pause.
		while( delay>0 && !hurry )
		{
			delay-= DeltaRealtime.deltaRealtimeCapped;
			if(InputManager.inputData.Count > 0)
			{
				hurry = true;
			}
			yield return null;
		}
		
		// Set data for new rank
        rankTitleText.text = RankManager.GetRankName( newRank );
        medalRenderer.material.SetTexture("_MainTex", RankManager.GetRankMedalTexture(newRank));
		
		
		// Animate new rank unlocked
		if( animation.IsPlaying( rankUpAnimationName ) )
			animation[rankUpAnimationName].time = 0f;
		else
			animation.Play(rankUpAnimationName);
		
		// Sound
		audio.PlayOneShot( rankUpSound );
		
		// Emit some particles
		emitOnce.Emit();
		
		yield return new WaitForSeconds( rankUpAnimation.length + 0.7f );
		
		hurry = false;
		
		delay = 1.3f;
		
		while( delay>0 && !hurry )
		{
			delay-= DeltaRealtime.deltaRealtimeCapped;
			if(InputManager.inputData.Count > 0)
			{
				hurry = true;
			}
			yield return null;
		}
		
		
		
		// Slide popup out
		yield return new WaitForSeconds( slideOnOff.SlideOff() );
	}
}
