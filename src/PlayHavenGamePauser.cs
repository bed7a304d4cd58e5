/*
 * Pauses the game when ad-service content is displayed, only on GooglePlay and iOS.
 * OnDidDisplayContent is a message handler that receives a content id and does not read it.
 */
using UnityEngine;

// used to pause & restart events when using ads support
public class PlayHavenGamePauser : MonoBehaviour 
{	
	private bool pausedFromHere = false;
	
	void Awake()
	{	
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
	}
	
	void OnDestroy(){
		
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
	}
	
	void OnDidDisplayContent( int contentID )
	{
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
		
		pausedFromHere = true;
		PauseGameControl.PauseStatic( true, true );
	}
}
