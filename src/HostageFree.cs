/*
 * Drives one hostage's rescue and death. Rescued swaps the hostage model, schedules the freed
 * sound, enables particles, cross-fades the free animation and notifies receivers by message. It
 * then spawns a pooled award message and can deactivate the object when that animation ends.
 * OnKill and OnDeath are private, so they are reached by message: OnKill stops animation and shows
 * a killed message. OnDeath adds to a kill count shared by every instance, lowers the medal floor
 * and opens the failure menu once the threshold is met.
 */
using UnityEngine;

public class HostageFree : MonoBehaviour {	
	public GameObject[] hostageRescuedListeners;
    public AnimationClip freeAnimation;
    public Vector3 resucedAwardMessageOffset=new Vector3(0,2,0);
	public GameObject rescuedAwardMessage;
	public GameObject killedMessage;
	
	public AudioClip freedSound;
	/// <summary>
	/// Seconds that Invoke waits before PlayFreedSound runs, counted from the start of Rescued.
	/// </summary>
	public float freedSoundDelay=2f; //This number (top) may get tweeked
	
	/// <summary>
	/// Only its local x position is read, and Rescued uses it as the audio volume, so this must be
	/// assigned before Rescued runs.
	/// </summary>
	public Transform volumeHack;
	
	//for changing hostage models when rescued 
	public GameObject hideObject;
	public GameObject showObject;

	public bool enableParticles=true;
	public bool disableAtAnimationEnd = true;
	
	private bool dead=false;
	
	public UIMenu missionFailedScreen;
	
	private CharlieAnimation charlieAnimation;
	private Animation animationNode;
	private SharedParticleEmitter sharedParticleEmitter;
	
	public int killedThreshold = 2;
	/// <summary>
	/// Static, so kills from every HostageFree add to this one count.
	/// </summary>
	public static int killedCount = 0;
	
	void OnSpawn() {	
		//the hostage enpoint
		if(showObject != null) {
			showObject.SetActive(false);
		}	
	}	
	
	public void Start()
	{
		// Replaces any inspector value, so with killedCount starting at 0 the second hostage death
		// triggers missionFailed.
		killedThreshold = 2;
	}
	
	
	public void Awake()
	{
		charlieAnimation = GetComponent<CharlieAnimation>();
		animationNode =  GetComponent<Animation>();
		sharedParticleEmitter = GetComponentInChildren<SharedParticleEmitter>();
	}
			
	/// <summary>
	/// Reached through Invoke by its string name, so renaming it silently stops the sound.
	/// </summary>
	private void PlayFreedSound() {
		if(audio != null && freedSound != null) {
			audio.clip = freedSound;
			audio.Play();
		}
	}
	
	public void Rescued() {
		if(dead) {
			return;
		}		
		
		//hack, volume of the audio source gets reset, set it to 1 before we play
		audio.volume = volumeHack.localPosition.x;
				
		
		if(hideObject != null && showObject != null) {
			hideObject.SetActive(false);
			showObject.SetActive(true);				
		}
		
	    Invoke("PlayFreedSound", freedSoundDelay);
	    
	    if(enableParticles) {
	   		sharedParticleEmitter.enabled = true;
       	}
		
		//circus/eiffle, etc
		if(animationNode[freeAnimation.name] == null) {
			// The clip is added when the Animation component lacks it, so the CrossFade and the
			// length lookup below both find a state.
			animationNode.AddClip(freeAnimation, freeAnimation.name);
		}
		animationNode.CrossFade(freeAnimation.name);
		
		// This length later schedules DeactivateMe, so the object turns off as the free animation
		// finishes.
		float animationTime= animationNode[freeAnimation.name].length;
		
		gameObject.SendMessage("Invincible",true,SendMessageOptions.DontRequireReceiver);
		charlieAnimation.enabled = false;
		
		BroadcastMessage("OnRescued",SendMessageOptions.DontRequireReceiver);
		// Each listener gets this hostage's GameObject; without DontRequireReceiver, a listener
		// lacking OnRescued makes Unity log an error.
		for(int i=0;i<hostageRescuedListeners.Length;i++) {
			hostageRescuedListeners[i].SendMessage("OnRescued", gameObject);
		}
		
			if(rescuedAwardMessage != null) {
				ObjectPoolManager.InstantiatePooled(rescuedAwardMessage, transform.position + resucedAwardMessageOffset, 
						Quaternion.identity);
			}
		
		//some rescues have deactivate, add flag
		
		if(disableAtAnimationEnd)
			Invoke("DeactivateMe",animationTime);
	}
	
	
	/// <summary>
	/// Called only by name through Invoke from Rescued.
	/// </summary>
	private void DeactivateMe() {
		gameObject.SetActive(false);
	}
	
	private void OnKill(bool gameOver){
		charlieAnimation.enabled = false;
		animationNode.Stop ();
		animationNode.enabled = false;
		
		if(killedMessage != null) {
			ObjectPoolManager.InstantiatePooled(killedMessage, transform.position + resucedAwardMessageOffset, 
					Quaternion.identity);
		}
	}	
	
	private void OnDeath() {
		killedCount++;
		// Lowered by one per death and then clamped to 1: 3 becomes 2, while 1 becomes 0 and is
		// reset to 1.
		ScoreTally.minMedals--;
		if(ScoreTally.minMedals <= 1){
			ScoreTally.minMedals = 1;
		}
		SetMadelsShow.GetInstance().SetMadelsCounts(ScoreTally.minMedals);
		if(killedCount>=killedThreshold){
			missionFailed();
		}
	}
	
	private void missionFailed() {
		UIMenuManager menuManager = UIMenuManager.GetInstance();
		UIMenuManager.failedReason = FailReasons.KilledHostage;
		// failedReason is set before the transition, and the Clear option empties the menu stack
		// first.
		menuManager.TransitionToMenu("HostageFailedContinue",
				UIMenuManager.TransitionType.Forward,
				UIMenuManager.StackOptions.Clear,
				UIMenuManager.TransitionOptions.TransitionBoth);		
	}
}
