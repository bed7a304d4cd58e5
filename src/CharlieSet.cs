/*
 * Treats the children tagged "Charlie" under one object as a set, with Awake collecting their
 * Health components and registering this object as kill listener on each. It also collects their
 * shooting, animation and Animation behaviours and any boss controllers, including inactive
 * children. EnableCharlies and DisableCharlies switch those behaviours together and add or remove
 * the set from a static list that GetActiveCharlies walks. Each OnKill lowers the remaining count,
 * and when it reaches zero, living hostages are rescued, OnCharlieSetFinished is sent upward, the
 * finished and disabled invokers fire and the set leaves the active list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharlieSet : MonoBehaviour {
		
	public InvokerComponent onEnabledInvoker;
	public InvokerComponent onDisabledInvoker;
	public InvokerComponent onFinishedInvoker;

	private CharlieAnimation[] charlieAnimations;
	private MultiPhaseBossController[] bosses;
	private List<Behaviour> charlieScripts = new List<Behaviour>();
	private List<Health> charlieHealthsList = new List<Health>();
	
	private int charlieCount = 0;
	
	public bool resetableSet = false;
	/// <summary>
	/// Shared by every set, it holds sets that were enabled and not yet finished, disabled or
	/// destroyed.
	/// </summary>
	private static List<CharlieSet> activeSets = new List<CharlieSet>(8);

	public static List<GameObject> GetActiveCharlies() {
		List<GameObject> result = new List<GameObject>();
		for (int i = 0; i < activeSets.Count; ++i) {
			var set = activeSets[i];
			for (int j = 0; j < set.charlieAnimations.Length; ++j) {
				var charlieAnimation = set.charlieAnimations[j];
				// Destroyed CharlieAnimations compare equal to null in Unity, so they are skipped.
				if (charlieAnimation != null) {
					result.Add(charlieAnimation.gameObject);
				}
			}
		}
		return result;
	}

	private void Awake(){
	
		foreach( Health health in this.GetComponentsInChildren<Health>(true) ){
			if (health.gameObject.tag == "Charlie") {
				health.AddKillListener(this.gameObject);	
				charlieHealthsList.Add(health);
				// This total is the starting value for the countdown in OnKill, and untagged
				// Healths are not counted.
				++charlieCount;
			}
		}

		charlieScripts.AddRange( this.GetComponentsInChildren<CharlieShooting>(true) );
		charlieScripts.AddRange( this.GetComponentsInChildren<CharlieAnimation>(true) );
		charlieScripts.AddRange( this.GetComponentsInChildren<Animation>(true) );

		this.charlieAnimations = this.GetComponentsInChildren<CharlieAnimation>(true);
		this.bosses = this.GetComponentsInChildren<MultiPhaseBossController>(true);
	}

	private void OnDestroy(){
		activeSets.Remove(this);
	}

	public void DisableCharlies( bool fireEvent ){
		EnableCharlies(false);
		activeSets.Remove(this);

		if (onDisabledInvoker != null && fireEvent) {
			this.onDisabledInvoker.FireDebug();
		}

		// Only resetable sets reinitialise their animations, and they do it after being switched
		// off.
		if( resetableSet ){
			for( int i = 0 ; i < this.charlieAnimations.Length; ++i ){
				CharlieAnimation anim = this.charlieAnimations[i];
				if ( anim != null ) {
					anim.Initialise();
				}
			}
		}
	}

	public void KillCharlies() {
		for (int i = 0; i < this.charlieHealthsList.Count; ++i) {
			if (this.charlieHealthsList[i].Alive()) {
				this.charlieHealthsList[i].ForceKill();
			}
		}
	}

	public void EnableCharlies(){
		// Prevents listing the same set twice, which would make GetActiveCharlies return its
		// Charlies twice.
		if (!activeSets.Contains(this)) {
			activeSets.Add(this);
		}

		EnableCharlies(true);
		if (this.onEnabledInvoker != null) {
			this.onEnabledInvoker.FireDebug();
		}
	}
	
	private void EnableCharlies(bool enableCharlies){
		for (int i = 0; i < charlieScripts.Count; ++i) {
			Behaviour behaviour = charlieScripts[i];
			if ( behaviour != null ) {
				behaviour.enabled = enableCharlies;
			}
		}
			
		// Spawning is started only when enabling, while disabling just switches behaviours off.
		if( enableCharlies == true ){
			for( int i = 0 ; i < this.charlieAnimations.Length; ++i ){
				CharlieAnimation charlieAnim = this.charlieAnimations[i];
				if ( charlieAnim != null ) {
					charlieAnim.SetStarted();
					charlieAnim.StartSpawn();
				}
			}

			for (int i = 0; i < bosses.Length; ++i) {
				MultiPhaseBossController boss = this.bosses[i];
				if (boss != null) {
					boss.StartSpawn();
				}
			}
		}
	}
	
	private void OnKill(bool gameOver){
	
		charlieCount--;

		// Using <= rather than == still ends the set if more kills arrive than were counted.
		if( this.charlieCount <= 0 ){
		
			HostageFree[] hostageFrees = this.GetComponentsInChildren<HostageFree>();
			
			foreach( HostageFree hostageFree in hostageFrees){
				Health health = hostageFree.gameObject.GetComponent<Health>();
				// Hostages already dead are not rescued.
				if( health.Alive() ){
					hostageFree.Rescued();
				}
			}	
			
			base.SendMessageUpwards( "OnCharlieSetFinished" );

			if( this.onFinishedInvoker != null ) {
				this.onFinishedInvoker.FireDebug();
			}
			if( this.onDisabledInvoker != null ) {
				this.onDisabledInvoker.FireDebug();
			}

			activeSets.Remove(this);
		}
	}
}
