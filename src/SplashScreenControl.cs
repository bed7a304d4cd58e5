/*
 * Starts Umeng analytics, then runs the hand-off from splash to start screen as a coroutine. The
 * sequence applies the saved mute settings and waits until bLoadFinished is set. It then swaps
 * audio listeners while the start screen is shown and the leaderboard is initialised, restarts the
 * start screen's animations, and finally deactivates and destroys its own root object.
 */
using System.Collections;
using UnityEngine;

public class SplashScreenControl : MonoBehaviour
{
	public AudioListener splashAudioListener;
	public AudioSource audioComponent;
	public Camera splashCamera;
	
	public float extraSoundfadeTime = 0.5f;
	public Platform[] lanriVikPlatforms;

	private float splashOffTime = 0;
	private bool fading = false;
    public bool bLoadFinished = false;

    private bool bNeedWait = true;
	
	private void Start()
	{
        Platform currentPlatform = Platforms.platform;

        bNeedWait = true;


        Umeng.Analytics.SetLogEnabled(false);
        string AppKey = "YOUR_UMENG_APP_KEY";
        string channelId = "channeldefault";

        // The app key and channel come from nativeJNI and replace the literals above before
        // analytics starts.
        AppKey = nativeJNI.GetInstance().GetUmentAppKey();
        channelId = nativeJNI.GetInstance().GetUmentChannelId();

        Umeng.Analytics.StartWithAppKeyAndChannelId(AppKey, channelId);
        Umeng.Analytics.UpdateOnlineConfig();
        Umeng.GA.StartLevel("first level");
        StartCoroutine(SplashSequence());
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
    }

	private IEnumerator SplashSequence()
	{
		yield return null;
        Application.backgroundLoadingPriority = ThreadPriority.High;
        
		float volume = AudioVolumeControl.GetInstance().GetVolume();
		// Volume is dropped to zero while the mute flag is applied, then restored.
		AudioVolumeControl.GetInstance().SetVolume(0.0f, false);
		
		//Ensure audio is muted if settings say so
		bool mute = false;
		// Either saved flag set to 1 mutes the splash audio source; nothing here unmutes it.
		if( PlayerPrefs.HasKey("MuteMusic") )
			mute = mute || (PlayerPrefs.GetInt("MuteMusic") == 1);
		if( PlayerPrefs.HasKey("MuteAllSound") )
			mute = mute || (PlayerPrefs.GetInt("MuteAllSound") == 1);
		if( mute )
			audioComponent.mute = mute;
		
		AudioVolumeControl.GetInstance().SetVolume(volume, false);
		
		// bLoadFinished is public and only read in this script, so this wait lasts until another
		// script sets it.
		while (!bLoadFinished)
		{
			yield return null;
		}

		splashCamera.enabled = false;
		
		UIMenuManager menuManager = UIMenuManager.GetInstance();
		menuManager.ShowMenu("StartScreenBlank", UIMenuManager.StackOptions.Pop);
		yield return null;

  		// Get rid of the normal sound
		GameObject starAnchor = GameObject.Find("Start");
  		AudioListener normalListener = starAnchor.GetComponentInChildren<AudioListener>();
  		// The chained assignment disables both the start screen's listener and this component.
  		normalListener.enabled = enabled = false;
		starAnchor.SetActive(false);
		
		// Get the loading sound
		splashAudioListener.enabled = true;
        transform.root.position = menuManager.transform.position;
		
		yield return null;
		
		LeaderboardManager leaderboardManager = LeaderboardManager.GetInstance();
  		leaderboardManager.Initialise();
  		
		menuManager.TransitionToMenu("StartScreen", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
        AnalyticsManager.OnEventSection(string.Empty, "level:" + Application.loadedLevel, "ui_main_1", string.Empty);
        splashAudioListener.enabled = false;
        // The listeners swap back, and the chained assignment re-enables this component.
        normalListener.enabled = enabled = true;
		starAnchor.SetActive(true);
		yield return null;

        // Read after the Start object is active again, so its active children are found; each
        // one's Start is then called again a frame later.
        AnimationSetup[] animations = starAnchor.GetComponentsInChildren<AnimationSetup>();

        yield return null;
        for (int i = 0; i < animations.Length; ++i)
        {
            animations[i].Start();
        }


        // Moves the splash objects onto the Disabled layer before the root is removed.
        gameObject.SetLayerRecursively(LayerMask.NameToLayer("Disabled"));

        // Invoke with zero delay runs Disable after this coroutine step rather than inside it.
        Invoke("Disable", 0);
        yield break;
	}

	private void LateUpdate()
	{
	}
	
	private void Disable()
	{
		// Deactivated first so it stops at once, because Destroy takes effect at the end of the
		// frame.
		transform.root.gameObject.SetActive(false);
		Object.Destroy(transform.root.gameObject);
	}
}
