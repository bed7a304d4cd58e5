/*
 * Decides at scene start whether the about and more-games buttons are visible, using an operation
 * index and a platform index read from the nativeJNI singleton, which asks the Android activity on
 * every call. Awake, which Unity runs before Start, already turns the about button on for
 * operation 2, and Start then sets both buttons. It also forwards a menu transition to a UIMenu on
 * the same object and passes the more-games request to the native bridge. Both lifecycle methods
 * need nativeJNI's Awake to have run first, because GetInstance returns whatever that Awake
 * stored.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {

	public GameObject aboutButton;
	public GameObject moreGameBtn;
	
	// Use this for initialization
	void Start()
	{
		// Each call builds a fresh Java bridge, so both indices are read once here and reused by
		// every branch below.
		int operationIndex = nativeJNI.GetInstance().getOperation();
        int platformIndex = nativeJNI.GetInstance().getPlatform();
        // Only the operation index changes the outcome. Operations 0 and 1 hide both buttons and
        // operation 2 shows both, whatever the platform index is. Any other operation value leaves
        // both buttons untouched.
        if (operationIndex == 1)
        {
            // The platform 1, platform 2 and other branches all do the same thing. The null checks
            // let a scene leave out either button.
            if (platformIndex == 1)
            {     
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(false);
                }
                
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(false);
                }
            }
            //移动
            else if ( platformIndex == 2 )
            {
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(false);
                }
                
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(false);
                }
            }
            else
            {
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(false);
                }
                
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(false);
                }
            }
        }
        //海外
        else if ( operationIndex == 2 )
        {
            //海外打开
            if ( platformIndex == 1 )
            {
                //credit button/
                if ( aboutButton != null )
                {
                    // Operation 2 turns both buttons on, repeating what Awake already did for the
                    // about button.
                    aboutButton.SetActive(true);
                }
                
				if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(true);
                }
            }
            //海外Mobile
            else if ( platformIndex == 2 )
            {
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(true);
                }
                
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(true);
                }
            }
            else
            {
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(true);
                }
                
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(true);
                }
            }
        }
        else if ( operationIndex == 0 )
        {
            // Operation 0 hides both buttons, the same as operation 1.
            if ( platformIndex == 1 )
            {
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(false);
                }
                
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(false);
                }
            }
            else if ( platformIndex == 2 )
            {
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(false);
                }
                
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(false);
                }
            }
            else
            {
                //credit button/
                if ( aboutButton != null )
                {
                    aboutButton.SetActive(false);
                }
                
				//more game screen button
                if ( moreGameBtn != null )
                {
                    moreGameBtn.SetActive(false);
                }
            }
        }
	}

	/// <summary>
	/// Passes the arguments unchanged to the UIMenu component on this object when one exists. It
	/// always returns 0, whether or not a UIMenu was found.
	/// </summary>
	public float TransitionToMenu(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
	{
		UIMenu thisMenu = GetComponent<UIMenu>();
		if (thisMenu)
			thisMenu.TransitionToMenu(menu, transitionType, stackOption);
		return 0f;
	}

	/// <summary>
	/// Runs before Start on the same object, so for operation 2 the about button is active from the
	/// first frame.
	/// </summary>
	void Awake()
	{
		if(nativeJNI.GetInstance().getOperation() == 2 && aboutButton != null)
			aboutButton.SetActive(true);
	}

    /// <summary>
    /// Sends a more-games request to the Android activity through the bridge.
    /// </summary>
    public void moreGame()
    {
       nativeJNI.GetInstance().moreGame();
    }
}
