/*
 * Starts a random clip from startAnimations on the Animation of the object found by targetTag. The
 * target is looked up in OnPostLoad, which Awake registers, and Start crossfades to the chosen
 * clip by name.
 */
using UnityEngine;

public class PlayRandomAnimation : MonoBehaviour {
	
	public string targetTag;	
	public AnimationClip[] startAnimations;
	
	private GameObject targetObject;
	
	private void Awake() 
	{
		InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );
	}
	
	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
	}
	
	public void OnPostLoad()
	{
		if( targetTag != string.Empty ){
			try{
				targetObject = CachedUniqueTagObjectMap.GetObject( targetTag );
			}
			catch( UnityException ){
				Debug.LogError( this.GetType() + ".Start(): targetTag " + targetTag + " does not exist. GameObject " + gameObject.name + "." );
			}
		}
	}
	
	private void Start ()
	{
		if( startAnimations == null || startAnimations.Length == 0 ){
			return;
		}
		
		if( targetObject != null )
		{
			Animation targetAnimation = targetObject.GetComponent<Animation>();
			
			if( targetAnimation != null )
			{
				int playAnimIndex = Random.Range( 0, startAnimations.Length );
				
				targetAnimation.CrossFade( startAnimations[playAnimIndex].name );
			}
		}
	}
}
