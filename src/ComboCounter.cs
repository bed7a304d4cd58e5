// Helper class for lots of little animations.
// Activated also by messages for additive shooting and time outs
using UnityEngine;
using System.Collections.Generic;

public class ComboCounter : MonoBehaviour 
{
	public float timeOut = 1;
	public float timeoutAdditionPerHit = 0.2f;
	public int comboActivationCount = 3;
	public SlideOnOff slideOnOff;		//Slides the combo HUD on and off
	public StatCounterFloat comboCounter;
	public StatCounter multiplyCounter;
	public FastDigits multiplierCount;	//Digits showing the multiplier
	public Animation animationNode;		
	public AnimationClip comboHitsGainAnimation;
	public AnimationClip comboMultiGainAnimation;
	public AnimationClip comboTimeoutAnimation;
	public AnimationClip killComboAnimation;
	public AudioClip multiplierAdded;
	public AudioClip comboTallied;
	public AudioClip comboLost;
	public GameObject[] comboEventListeners;
	bool comboGoing;	//True while a combo is running
	
	List<GameObject> comboEventListenersList = new List<GameObject>();
	
	public bool useTimeOut;
	float timeoutTimer;	//Remaining time of the combo, shown by the timeout animation
	float comboPitch = 1.0f;
	public Renderer hudRenderersEnabled;
	Renderer[] hudRenderers;
	ScoreCounter scoreCounter;
	public bool ComboGoing
	{
		get{
			return comboGoing;
		}
	}
	
	public int ComboCount 	//Sets the combo count and slides the HUD on
	{
		get{return comboCounter.Count;}
		private set{
			comboCounter.Count = value;
			SendMessage("SlideOn");
		}
	}
	
	//Speed of the combo timeout
	float timeOutSpeed = 1f;
	AnimationState comboTimeoutAnimationState;
	float blendedTimeoutAnimationTime;
	float timeOutBlendVelocity;
	public void SetTimeOutSpeed(float newSpeed)
	{
		timeOutSpeed = newSpeed;
	}
	//Register a listener for the combo events
	public void RegisterListener(GameObject listener)
	{
		if(!comboEventListenersList.Contains(listener))
		{
			comboEventListenersList.Add(listener);
		}
	}
	
	public void RemoveListener(GameObject listener)
	{
		if(comboEventListenersList.Contains(listener))
		{
			comboEventListenersList.Remove(listener);
		}
	}
	
	
	void SendListenerMessage(string message, int value)
	{
		SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		for(int index = 0; index < comboEventListenersList.Count; index++)
		{
			comboEventListenersList[index].SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void SetDisplay()	//Show the multiplier
	{
		int val = multiplyCounter.Count;
		multiplierCount.SetDigits(Mathf.Max(1, val));
	}
	
	bool ComboActivated()
	{
		return comboCounter.Count >= comboActivationCount;
	}

	public void Unpause()
	{
		enabled = true;
	}
	
	public void Pause()
	{
		enabled = false;
	}

	
	void Awake()
	{
		timeOutSpeed = 1f;	//The combo timeout runs at normal speed
		//Add the listeners set in the inspector
		if(comboEventListeners != null)
		{
			comboEventListenersList.AddRange(comboEventListeners);
		}
		//The animation state is driven by the remaining combo time
		comboTimeoutAnimationState = animationNode[comboTimeoutAnimation.name];
		scoreCounter = (CachedUniqueTagObjectMap.GetObject("ScoreCounter")).GetComponent<ScoreCounter>();
		
		if(comboCounter == null || multiplyCounter == null)
		{
			Debug.LogError(gameObject.name+" "+GetType()+".Awake(): comboCounter and/or multiplyCounter is null. Please set them in the inspector");
			enabled = false; //Disable the counter
		}
		if(slideOnOff == null)
        {
			slideOnOff = GetComponent<SlideOnOff>();
        }
		hudRenderers = animationNode.GetComponentsInChildren<Renderer>(true); 
		multiplyCounter.Count = 1;//The multiplier starts at 1
	}
	
	public void Reset()
	{
		slideOnOff.ResetAtEndOfOff();
		animationNode.Play(comboTimeoutAnimation.name);
		comboTimeoutAnimationState = animationNode[comboTimeoutAnimation.name];
		comboGoing = false;	//The combo is not going
		timeoutTimer = 0;
		comboPitch = 1;		//Reset the pitch of the multiplier sound
		CharlieAwards.ResetHeadShotStreak ();
	}
	
	public void BeginCombo()
	{
		if(comboGoing == true)	{return;}	//A combo is already running
		slideOnOff.SlideOn();	       //Show the combo HUD
		blendedTimeoutAnimationTime = timeoutTimer = timeOut;
		timeOutBlendVelocity = 0;
		comboGoing = true;	//The combo is going
		hudRenderersEnabled.enabled = true;	//Combo HUD will show
		animation.Stop();
		comboCounter.Count = 0;
		multiplyCounter.Count = 0;
	}
	public void AddMultiplier()
	{
		AddMultiplier(1);
	}
	public void AddCombo()
	{
		if (GameModeManager.GetScoringType() == GameModeSettings.ScoringType.Accuracy) 
			return;
		AddCombo(1);
	}
	public void ComboAddition(float addition)
	{
		if(!comboGoing)//Start a combo if none is running
		{
			BeginCombo();
		}
		else	//Otherwise extend the combo time
		{
			AddComboTime(timeoutAdditionPerHit*addition);
		}
	}
	
	public void AddComboTime(float additionComboTime)
	{
		if (GameModeManager.GetScoringType() == GameModeSettings.ScoringType.Accuracy) 
			return;
		
		if(comboGoing)	//Only a running combo gets extra time
		{
			timeoutTimer+=additionComboTime;
			if(timeoutTimer>comboTimeoutAnimation.length){timeoutTimer = comboTimeoutAnimation.length;}//Clamp to the full time
		}
	}
	
	public void AddCombo(float addition)
	{
		if (addition == 0.0f) 
			addition = 1.0f;
		
		ComboAddition(addition);
		
        int oldCount = Mathf.CeilToInt((float)comboCounter.Count);
		comboCounter.AddCount(addition);
		int newCount = Mathf.CeilToInt((float)comboCounter.Count);

		if(oldCount != newCount)	//If the displayed count changed
		{
			animationNode.Stop(comboHitsGainAnimation.name);
			animationNode.Play(comboHitsGainAnimation.name);
			SetDisplay();
		}

		ActivityManager.SetActivityComboCount(comboCounter.Count);
		SendListenerMessage("OnAddCombo", comboCounter.Count);
	}
	
	public void AddMultiplier(int addition)//Also starts or extends the combo
	{
		ComboAddition(0f);
		animationNode.Stop(comboMultiGainAnimation.name);	//Restart the multiplier animation
		animationNode.Play(comboMultiGainAnimation.name);
		multiplyCounter.AddCount(addition);
		SetDisplay();
		if(audio)	//Play the multiplier sound with a rising pitch
		{
            audio.clip = multiplierAdded;
            comboPitch += 0.1f;
            audio.pitch = Mathf.Min(2, comboPitch);
            audio.Play();
		}
		SendListenerMessage("OnAddMultiplier", multiplyCounter.Count);
	}
	
	public void KillCombo()
	{
		if(comboGoing == false){return;}
		timeoutTimer = 0;
		comboPitch = 1;
		comboGoing = false;
		base.animation.Play();
		animationNode.Play(killComboAnimation.name);
		comboCounter.SetCountIgnoreText(0);//Update the count without updating the text
		multiplyCounter.SetCountIgnoreText(1);
		CharlieAwards.ResetHeadShotStreak();
		if(audio)
		{
			audio.clip = comboLost;
			audio.pitch = 1;
			audio.Play();
		}
		SendListenerMessage("OnKillCombo", comboCounter.Count);
	}
	
	public void FinishCombo()
	{
		if(comboGoing == false){return;}
		timeoutTimer = 0;
		comboPitch = 1;
		base.CancelInvoke();
		if(comboCounter.Count <= 0)
		{
			KillCombo();
			return;
		}
		if(ComboActivated())
		{
			comboGoing = false;
			int addition = Mathf.CeilToInt((float)comboCounter.Count)*Mathf.Max(1,multiplyCounter.Count);//Total combo score
			if(GameModeManager.GetScoringType() == GameModeSettings.ScoringType.Accuracy)
				addition = multiplyCounter.Count;
			CharlieAwards.ResetHeadShotStreak();
			comboCounter.SetCountIgnoreText(0);	//Update the count without updating the text
			multiplyCounter.SetCountIgnoreText(1);
			
			if(scoreCounter != null)
			{
				float delay = slideOnOff.SlideOff();	//Hide the combo HUD
				int comboPower = addition*1;
				InGameAchievementManager.ReportAchievement("total_combo", comboPower);
				scoreCounter.QueueDelayedScore(comboPower, delay);	//Add the combo score after the slide off
				if(audio)
				{
					audio.clip = comboTallied;
					audio.pitch = 1;
					audio.Play();
				}
			}else {Debug.LogError(GetType().Name+".FinishCombo(): No body counter to add combo to.");}
			
			SendListenerMessage("OnFinishCombo", comboCounter.Count);
		}
		else
		{
			KillCombo();
		}
	}
	
	public void Update()
	{
		if(hudRenderers == null || hudRenderers.Length==0){return;}
		if(GameModeManager.GetScoringType() == GameModeSettings.ScoringType.Accuracy)
			return;
		for(int index = 0; index < hudRenderers.Length; index++)	//Sync the HUD renderers with the enabled renderer
		{
			Renderer hudRenderer = hudRenderers[index];
			if(hudRenderer != null)
			{
				hudRenderer.enabled = hudRenderersEnabled.enabled;
			}
		}
		timeoutTimer -= UnityEngine.Time.deltaTime*timeOutSpeed;
		if(timeoutTimer < 0)	//The time is up, finish the running combo
		{
			timeoutTimer = 0;
			if(comboGoing)
			{
				FinishCombo();
			}
		}//Smooth the displayed time for the timeout animation
		blendedTimeoutAnimationTime = Mathf.SmoothDamp(blendedTimeoutAnimationTime, timeoutTimer, ref timeOutBlendVelocity, 0.05f);
		if(comboTimeoutAnimationState!=null)
		{
			comboTimeoutAnimationState.time = comboTimeoutAnimation.length - blendedTimeoutAnimationTime;
		}
		else
		{
			Debug.LogWarning("comboTimeoutAnimationState == null. This shouldn't happen.");
		}
	}
}
