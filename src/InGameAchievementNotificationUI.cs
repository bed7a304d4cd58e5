using UnityEngine;

public class InGameAchievementNotificationUI : MonoBehaviour
{
	public TextMesh uiAchievementTitle;
	public TextMesh uiAchievementCoins;
	public TextMesh uiAchievementCoinsReward;
	public Renderer uiAchievementIcon;
	public Animation animationNode;
	public AudioClip coinRewardSound;
	public AudioClip medalStampSound;
	public AudioClip awardSound;
	public float coinRewardTime;
	public float medalStampTime;
	
	// Runtime set
	string animationName = string.Empty;
	int defaultLayer;
	int disabledLayer;
	
	// Run-time
	bool playCoinSound;
	bool playMedalSound;
	float coinSoundTimer;
	float medalStampSoundTimer;
	
	void Awake()
	{
		defaultLayer = uiAchievementCoins.gameObject.layer;
		animationName = animationNode.clip.name ;
	}
	
	public float GetDisplayTimeLeft(int countLeft)
	{
		float displayTime = 0.0f;
		AnimationState animationState = animationNode[animationName];
		
		if ( animationState == null )
		{
			return 0;
		}
		
		if ( animationNode.isPlaying )
		{
			displayTime += animationState.length - animationState.time;
		}
		
		displayTime += (countLeft * animationState.length);
		return displayTime;
	}
	
	public void ShowAchievementPopup(InGameAchievement achievement)
	{
		// Set the title
		uiAchievementTitle.text = achievement.displayTitle;
		
		// Set icon
		uiAchievementIcon.sharedMaterial.SetTexture("_MainTex", achievement.IconTexture);

		// Play Sounds
		playMedalSound = true;
		medalStampSoundTimer = medalStampTime;
		
		// See if the achievement has just rewarded coins
		int coins = achievement.Coins;
		if ( achievement.coinsJustAwarded && coins > 0 )
		{
			// Clear flag
			achievement.coinsJustAwarded = false;
			 
			// Set value
			uiAchievementCoins.text = "r" + coins;
			
			// Enable
			uiAchievementCoins.gameObject.layer = defaultLayer;
			uiAchievementCoinsReward.gameObject.layer = defaultLayer;
			
			// Play coin reward sound after delay (done here it gets paused when screen is paused)
			playCoinSound = true;
			coinSoundTimer = coinRewardTime;
		}
		else
		{
			uiAchievementCoins.gameObject.layer = disabledLayer;
			uiAchievementCoinsReward.gameObject.layer = disabledLayer;
			
			// No coin reward sound
			playCoinSound = false;
		}
		
		audio.PlayOneShot(awardSound);
				
		// Play animation
		animationNode.Play();
	}
	
	void Update()
	{
		if ( playCoinSound )
		{
			// DeltaRealtime module will trick the coin sound into playing (so its played even when we have instantdste paused the game
			coinSoundTimer -= DeltaRealtime.deltaRealtime;
			if ( coinSoundTimer <= 0 )
			{
				audio.PlayOneShot(coinRewardSound);
				playCoinSound = false;
			}
		}
		
		if ( playMedalSound )
		{
			medalStampSoundTimer -= DeltaRealtime.deltaRealtime;
			if ( medalStampSoundTimer <= 0)
			{
				audio.PlayOneShot(medalStampSound);
				playMedalSound = false;
			}
		}
	}
}
