/*
 * Drives an animated XP bar and rank label from RankManager's values and plays the promotion
 * sequence when the rank rises. Initialise snaps displayed progress and rank to the current values
 * and sets up three animation layers: a frozen fill clip scrubbed by progress, a still clip, and a
 * shake clip faded by weight. OnXPChanged only moves the targets; the FillBar coroutine, started
 * from outside, eases the displayed values toward them, filling to full and running the popup and
 * reward roulette once per rank gained. LateUpdate copies the displayed progress onto the fill
 * clip each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankXPBar : MonoBehaviour {

	public PromotionPopup promotionPopup;
	public RewardRoulette rewardRoulette;

	public Animation darkenAnimationNode;
	public AnimationClip darkenAnimation;
	public AnimationClip lightenAnimation;
	string darkenAnimationName;
	string lightenAnimationName;

	public AnimationClip fillAnimation;
	string fillAnimationName;

	public AnimationClip stillAnimation;
	string stillAnimationName;

	public AnimationClip shakeAnimation;
	string shakeAnimationName;

	public TextMesh rankNameDisplay;

	public AnimationClip promotionAnimation;
	public GameObject promotionEffect;
	public Transform promotionEffectSpawn;

	public SharedParticleEmitter sharedEmitter;
	public Transform particleAnimationHack;

	// XP Fill animation
	float rankProgressDisplayed;
	/// <summary>
	/// Displayed values trail these targets and only FillBar advances them.
	/// </summary>
	float rankProgressTarget;
	public float fillRate = 1;

	// medal display
	static int rankDisplayed;
	int rankTarget;

	/// <summary>
	/// Seconds per whole bar, computed in Initialise; a fillRate of 2 fills an empty bar in 0.5 s.
	/// </summary>
	float inverseFillRate;

	public static System.Action<int> onRankedUp = null;
	/// <summary>
	/// rankDisplayed is static, so this reports what the most recently updated bar has shown.
	/// </summary>
	public static int GetRankDisplayed(){
		return rankDisplayed;
	}

	void Awake(){
		if(promotionEffectSpawn == null)
			promotionEffectSpawn = transform;

		// Clip names are cached for the string lookups into the Animation component.
		fillAnimationName = fillAnimation.name;
		shakeAnimationName = shakeAnimation.name;
		stillAnimationName = stillAnimation.name;
		darkenAnimationName = darkenAnimation.name;
		lightenAnimationName = lightenAnimation.name;

		// Subscribed in Awake rather than OnEnable, so a disabled bar still tracks targets and
		// re-initialises on load.
		RankManager.onXPLoaded += OnXPLoaded;
		RankManager.onXPChanged += OnXPChanged;
	}

	void OnDestroy(){
		RankManager.onXPLoaded -= OnXPLoaded;
		RankManager.onXPChanged -= OnXPChanged;
	}

	void OnEnable(){
		animation[shakeAnimationName].weight = 0;
		Initialise ();
	}

	string GetRankDisplayPrefix(int rank){
		// Ranks are shown 1-based after a fixed prefix, so rank 0 appears as 1.
		int rankOrder = rank + 1;
		return "军衔等级 " + rankOrder.ToString() + ": ";
	}

	string GetRankName(int rank){
		return GetRankDisplayPrefix(rankDisplayed) + RankManager.GetRankName(rankDisplayed);
	}

	void Initialise(){
		// set initial rank states
		rankProgressDisplayed = rankProgressTarget = RankManager.GetCurrentRankProgress();
		rankDisplayed = rankTarget = RankManager.GetCurrentRank();

		// Listeners hear the starting rank on every initialise, not only after a promotion.
		if(onRankedUp != null)
			onRankedUp(rankDisplayed);

		//set the name of text mesh
		rankNameDisplay.text = GetRankName(rankDisplayed);

		// Force set the animation time for full progress bar
		animation[fillAnimationName].layer = 1;
		animation.Play (fillAnimationName);
		// At speed 0 the clip stays frozen, so normalizedTime alone sets how full the bar looks;
		// progress 0.25 shows the clip a quarter through.
		animation[fillAnimationName].speed = 0;
		animation[fillAnimationName].normalizedTime = rankProgressDisplayed;

		// Loop the shake animization
		animation[shakeAnimationName].layer = 3;
		animation.Play (shakeAnimationName);
		// Shake plays on the top layer at zero weight so FillBar can fade it in by weight alone.
		animation[shakeAnimationName].weight = 0;

		animation[stillAnimationName].layer = 2;
		animation.Play(stillAnimationName);
		animation[stillAnimationName].weight = 1;

		inverseFillRate = 1.0f / fillRate;
	}

	public IEnumerator FillBar(){
		animation[shakeAnimationName].weight = 0;

		bool triggerRankedUp = false;



		// Each pass fills to the progress target, or to 1 while a rank is still owed, until both
		// rank and progress have caught up.
		while(rankTarget > rankDisplayed || rankProgressTarget > rankProgressDisplayed){


			float tempTargetProgress = (rankTarget > rankDisplayed)? 1 : rankProgressTarget;

			// Duration scales with the distance left: from 0.2 to 1 with fillRate 1 takes 0.8 s.
			float fillTime = (tempTargetProgress - rankProgressDisplayed) * inverseFillRate;
			float fillStart = Time.time;
			float startProgress = rankProgressDisplayed;
			// fill it to the target, or 100% if rank needs to increment
			while(tempTargetProgress > rankProgressDisplayed){

				float t = Mathf.Clamp ((Time.time - fillStart)/fillTime, 0.0f, 1.0f);
				// Sine ease-out: at t = 0.5 the bar is sin(π/4) ≈ 0.71 of the way; shake weight
				// rises from 0.5 to 1 over the same span.
				rankProgressDisplayed = Mathf.Lerp (startProgress, tempTargetProgress, Mathf.Sin(t * Mathf.PI * 0.5f));
				animation[shakeAnimationName].weight = 0.5f + (t * 0.5f);
				yield return null;
			}

			// Each rank gained empties the bar and waits for the popup, then the roulette, before
			// the next pass fills again.
			if(rankTarget > rankDisplayed){
				// trigger the event after the first fill up
				triggerRankedUp = true;

				// increment rank if destination is higher
				rankDisplayed++;

                // reset medal XP Bar
                rankProgressDisplayed = 0;
                animation[shakeAnimationName].weight = 0;

                // darken scene
				darkenAnimationNode.Play(darkenAnimationName);

				// display popup
				yield return StartCoroutine(promotionPopup.RankUp(rankDisplayed-1, rankDisplayed));

				// transition to new name
				rankNameDisplay.text = GetRankName(rankDisplayed);

				// transition clean up promote state;
				yield return StartCoroutine(rewardRoulette.StartRoulette());

				// clean up
				darkenAnimationNode.Play(lightenAnimationName);

				// Short pause after lightening before the next fill or the end of the coroutine.
				yield return new WaitForSeconds(0.2f);
			}

            
			
		}
		
		// Fires once after all promotions, with the final rank, and only if at least one happened.
		if(triggerRankedUp && onRankedUp != null)
			onRankedUp(rankDisplayed);

		animation[shakeAnimationName].weight = 0;
	}

	void LateUpdate(){
		// Particles emit only while the animated helper transform sits beyond x = 0.5, letting an
		// animation clip switch emission.
		sharedEmitter.emitOnUpdate = (particleAnimationHack.localPosition.x > 0.5f);

		// Re-applied each frame so the frozen fill clip follows the value FillBar eases.
		animation[fillAnimationName].normalizedTime = rankProgressDisplayed;
	}

	public void OnXPChanged(){
		// Nothing moves on screen until FillBar runs.
		rankProgressTarget = RankManager.GetCurrentRankProgress();
		rankTarget = RankManager.GetCurrentRank();
	}

	public void OnXPLoaded(){
		// A load snaps straight to the current values with no fill animation.
		Initialise();
	}
}
