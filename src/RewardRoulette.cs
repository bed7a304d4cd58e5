/*
 * Runs the promotion roulette popup. SetInit builds a weighted pool from child definitions.
 * StartRoulette flicks through picks at a slowing pace and grants the last one. It then waits for
 * Done or Spin Again, or ends by itself when no further spin can be bought or used. The static
 * playing and chosen flags link the button handlers and the purchase callback to the waiting
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class RewardRoulette : MonoBehaviour {
	
	public SlideOnOff slideOnOff;
	
	public AnimationClip spinAnimation;
	public AnimationClip rewardAnimation;
	
	public AudioClip promotionRewardSound;
	
	public SharedParticleEmitter emitOnce;
	
	public AudioClip promotionCycleSound;
	
	public int promotionRewardCycleCount = 30;
	private float promotionRewardCycleSpeedStart = 0.05f;
	private float promotionRewardCycleSpeedEnd = 0.3f;
	
	public Renderer icon;
	public TextMesh rewardText;
	
	public UIElement spinAgainButton;
	public UIElement doneButton;
	
	public TextMesh spinAgainText;
	
	public string spinAgainStoreItemID = "spin_again";
	public string coinsStoreItemID = "coins_1";
	
	public PromotionReward coinsRewards;
	public PromotionReward ShotGunRewards;
	public PromotionReward UziRewards;
		
	private string rewardAnimationName;
	private string spinAnimationName;
	
	
	private List<PromotionReward> rewards = new List<PromotionReward>();
	
	private PromotionReward currentReward;
	
	
	
	private StoreItem coinsStoreItem;
	
	
	private StoreItem spinAgain;
	
	[System.Serializable]
	public class RewardDefinition
	{
		public PromotionReward reward;
		public int rewardCount = 1;
	}
	
	private static bool chosen;
	private static bool playing = true;
	
	private int rewardtime;
	
	public int totalRewardCount;
	
	public bool updateRewards;

	void Awake()
	{
		
}
	public void OnEnable(){
		SetInit();
	
	}
	private void SetInit(){
		// Inactive children are included. Calling OnEnable makes each rewardCount match the
		// current activity type before it is read. The pool is appended to, not cleared, so each
		// call adds another copy of every weight.
		PromotionRewardDefinition[] definitions = GetComponentsInChildren<PromotionRewardDefinition>(true);
		if(definitions != null)
		{
			for(int i = 0; i < definitions.Length; i++)
			{
				definitions[i].OnEnable();
				for(int j = 0; j < definitions[i].rewardCount; j++)
				{
					rewards.Add(definitions[i].reward);
				}
				
			}
		}
		
		rewardAnimationName = rewardAnimation.name;
		spinAnimationName = spinAnimation.name;
		
		
		coinsStoreItem = Store.GetStoreItem(coinsStoreItemID);
		
		spinAgain = Store.GetStoreItem(spinAgainStoreItemID);
}
	public IEnumerator StartRoulette()
	{
	
		yield return new WaitForSeconds(0.3f);
		rewardText.renderer.enabled = false;
		StoreItem spinAgain = Store.GetStoreItem(spinAgainStoreItemID);
		spinAgainText.text = "再次旋转 " + spinAgain.GetCostText();
		slideOnOff.SlideOn();
		playing = true;
		while(playing){
			rewardText.renderer.enabled = false;
			
			animation.Play(spinAnimationName);
			
			
			// Cycle rewards
			int cycleCount = 0;
			
			while( cycleCount < promotionRewardCycleCount )
			{
				// The delay grows linearly from 0.05 s to 0.3 s, e.g. cycle 15 of 30 gives t 0.5
				// and a 0.175 s wait.
				float t = (float)cycleCount/(float)promotionRewardCycleCount;
				
				// Pick a new reward
				currentReward = PickNewReward();
				
				// Show the reward
				icon.material.SetTexture( "_MainTex", currentReward.icon );
				
				
				//sound
				audio.PlayOneShot( promotionCycleSound );
				
				// Wait
				float delay = Mathf.Lerp( promotionRewardCycleSpeedStart, promotionRewardCycleSpeedEnd, t );
				
				while( delay > 0f )
				{
					delay -= DeltaRealtime.deltaRealtimeCapped;
					if(InputManager.inputData.Count > 0)
					{
						// Any input cuts the wait and ends the cycling, and the reward on show
						// becomes the result.
						delay = 0f;
						cycleCount = promotionRewardCycleCount;
					}
					yield return null;
				}
				
				cycleCount++;
			}
			
			// The count is stored after this spin's picks, so the first spin ever finds no key and
			// the seventh finds 6.
			rewardtime = PlayerPrefs.GetInt("RewardTimes", 0) + 1;
			PlayerPrefs.SetInt("RewardTimes", rewardtime);
			
			
			// Reward!
			currentReward.Reward();
			
			// Effects
			emitOnce.Emit();
			
			//sound
			audio.PlayOneShot( promotionRewardSound );
			
			// Animate icon
			if( animation.IsPlaying( rewardAnimationName ) )
				animation[rewardAnimationName].time = 0f;
			else
				animation.Play(rewardAnimationName);
			
			rewardText.text = currentReward.description;
			
			// && binds before ||. The buttons are offered when spin-again can be bought or is
			// held, or when the coin sale item is valid.
			if(spinAgain != null && (spinAgain.CanPurchase() || spinAgain.GetQuantity() > 0 ) ||
				(coinsStoreItem != null && coinsStoreItem.SaleItemValid)){
			
			spinAgainButton.Enable();
			
			doneButton.Enable();
			
			// Waits until a choice is made and the input list is empty, so the pressing touch does
			// not skip the next spin.
			while( !chosen || InputManager.inputData.Count > 0)
			{
				yield return null;
			}
			
			chosen = false;
			
			spinAgainButton.Disable();
			
			doneButton.Disable();
			
			}else{
				
				// With nothing to offer, the popup stays for the reward animation plus 0.3 s and
				// then the loop ends.
				yield return new WaitForSeconds(rewardAnimation.length + 0.3f);
				chosen = false;
				playing = false;
			
			}
		}
		
		// Slide off
		yield return new WaitForSeconds(slideOnOff.SlideOff());
		
		
	}
	
	
	public void DonePressed()
	{
		playing = false;
		chosen = true;
	}
	
	public void SpinAgainPressed()
	{
		SetInit();
		
		// With too few coins and no spin-again held, coins are bought if that sale is valid, else
		// the button is hidden; otherwise UseItem spends the item.
		if(spinAgain.GetCost() > Wallet.GetCoins() && spinAgain.GetQuantity() <= 0){
			
			if(coinsStoreItem.SaleItemValid)
				coinsStoreItem.StartPurchase(null);
			else 
				spinAgainButton.Disable();
		} 
		else {
			
			spinAgain.UseItem();
		}
	}
	
	/// <summary>
	/// Sets both flags so the waiting loop resumes and spins again.
	/// </summary>
	public static void SpinAgainPurchased( StoreItem spinAgain )
	{
		playing = true;
		chosen = true;
	}
	
	private PromotionReward PickNewReward()
	{
		// Pick a new one that isn't the last one
		if(rewards==null ||rewards.Count==0)
			return null;
		
		PromotionReward newReward = currentReward;
		// This starts true, so the random loop below always draws at least once.
		bool sameAsLast = newReward == currentReward;
		if (!PlayerPrefs.HasKey("RewardTimes")) {
			// On the first spin ever, every cycle returns the shotgun reward, or coins when the
			// shotgun is owned; the stored count of 6 does the same with the uzi.
			if(Store.GetStoreItem("shotgun").GetOwned()){
				return coinsRewards;
			}else{
				return ShotGunRewards;
			}
			
		}else if(PlayerPrefs.GetInt("RewardTimes" , 0)==6)
		{
			if(Store.GetStoreItem("uzi").GetOwned()){
				return coinsRewards;
			}else{
				return UziRewards;
			}
			
		}else{
			
			while( sameAsLast )
			{
				// Random Selection
				int rndIndex = Mathf.Clamp( Random.Range( 0, rewards.Count ), 0, rewards.Count-1 );
				newReward = rewards[rndIndex];
				
				// Draws again while the pick equals the current reward or its RewardValid returns
				// false.
				sameAsLast = newReward == currentReward || !newReward.RewardValid();
			}
			return newReward;
		}
	}
	
	
}
