/*
 * Plays this object's audio clip once each time its renderer becomes visible to a camera.
 */
using UnityEngine;

public class PlaySoundWhenVisible : MonoBehaviour
{
	private void OnBecameVisible()
	{
		if( audio != null )
		{
			audio.PlayOneShot( audio.clip );
		}
	}
}
