/*
 * Instance wrappers that forward to PauseGameControl's static methods so a scene component can
 * call them. They keep no state, so every caller shares the one pause count.
 */
using UnityEngine;


// unity dev added legacy helper script

    public class PauseGameControlHelper : MonoBehaviour
    {
	    public void Pause( bool pause, bool pauseSound)
	    {
		    PauseGameControl.PauseStatic(pause, pauseSound);
	    }
        public void Pause()
        {
            PauseGameControl.PauseStatic();
        }
        public void Pause(bool pauseSound)
        {
            PauseGameControl.PauseStatic(pauseSound);
        }
        public void Unpause()
        {
            PauseGameControl.UnpauseStatic();
        }
		
		/// <summary>
		/// determines if is the game is paused
		/// </summary>
		public bool isPaused() {
			return PauseGameControl.Paused;
		}
    }
