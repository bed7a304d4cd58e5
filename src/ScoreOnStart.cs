/*
 * Grants the combo, score and coin rewards set in the inspector and writes "+N" labels. Awake
 * finds the combo and score counters by tag. Start calls Score when scoreWhen is Start, and an
 * OnPickedUp message calls it when scoreWhen is OnPickedup. Custom leaves Score to be called from
 * outside.
 */
using UnityEngine;

public class ScoreOnStart : MonoBehaviour
{
	public enum ScoreWhen
	{
		Start = 0,
		Custom = 1,
		OnPickedup = 2,
	}
	
    public int comboHitsAddition;
    public int comboMultiplierAddition = 1;
    public int scoreAddition;    
	public int coinsAddition;
    public TextMesh multiplierText;
    public TextMesh additionText;
    public float additionComboTime;
    public ScoreOnStart.ScoreWhen scoreWhen;
    public int priority;
    
    private ComboCounter comboCounter;
    private ScoreCounter scoreCounter;
	private Wallet wallet;
    
    void Awake()
    {   
        GameObject comboGO = CachedUniqueTagObjectMap.GetObject("ComboCounter");

        if(comboGO != null)
        {
            comboCounter = comboGO.GetComponent<ComboCounter>();
        }
        
        GameObject scoreGO = CachedUniqueTagObjectMap.GetObject("ScoreCounter");
        
        if(scoreGO != null)
        {
            scoreCounter = scoreGO.GetComponent<ScoreCounter>();
        }
    }

    public void Score()
    {
        // Combo time is added only if a multiplier or hit addition is positive and a combo counter
        // was found.
        if(comboMultiplierAddition > 0 || comboHitsAddition > 0)
        {
	        if(comboCounter != null)
	        {
	            if(comboMultiplierAddition > 0)
	            {
	                comboCounter.AddMultiplier(comboMultiplierAddition);
	            }
	            
	            if(comboHitsAddition > 0)
	            {
	                comboCounter.AddCombo(comboHitsAddition);
	            }
	            
	            comboCounter.AddComboTime(additionComboTime);
	        }
        }
        
        if(scoreAddition > 0)
        {
            if(scoreCounter != null)
            {
            	// Uses the immediate path, so the HUD score jumps instead of tallying up.
            	scoreCounter.AddScoreImmediate(scoreAddition);
            }            
        }
		
		if(coinsAddition > 0)
        {
  			// Coins go through the static Wallet.AddCoins, not through a component found here.
  			Wallet.AddCoins( coinsAddition );						
        }
        
        if(multiplierText != null)
        {
            // The labels show the configured amounts even when a reward was skipped.
            multiplierText.text = "+" + comboMultiplierAddition.ToString();
        }
        
        if(additionText != null)
        {
            additionText.text = "+" + scoreAddition.ToString();
        }
    }
    
    void Start() 
    {
        if(scoreWhen == ScoreWhen.Start)
        {
            Score();
        }
    }
    
    void OnPickedUp()
    {
        if(scoreWhen == ScoreOnStart.ScoreWhen.OnPickedup)
        {
            Score();
        }
    }   
}
