/*
 * Tracks application pause events on GooglePlay and iOS through OnApplicationPause and keeps the
 * result in the paused flag. Start and Update do no work.
 */
using UnityEngine;

public class PlayHavenManualOpenCalls : MonoBehaviour {

	private bool paused = false;
	
	void Start () {
		
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
				
	}
	
	// track application pause events
	public void OnApplicationPause( bool pause )
	{
		if( Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS ){
			return;
		}
		
		if( !pause && paused){

			paused = false;
		}
		else if( pause ){

			paused = true;
		}
	}
	
}
