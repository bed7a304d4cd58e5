/*
 * Plays the startup logos and loads scenes 1 and 2 additively in the background. A timer-driven
 * state machine in Update hides each logo after its show time and then activates the Splash object
 * and child camera. Loading runs independently, setting `bLoadFinished` on SplashScreenControl
 * only when both scenes are done, so the logos may finish before or after loading.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Splash logo control.
/// </summary>
public class SplashLogoControl : MonoBehaviour {

	enum SplashState
	{
		SPLASH_NONE = 0,
		SPLASH_PLATFORM = 1,
		SPLASH_MELRETRA = 2,
		SPLASH_FINISH = 3,
	}

	public GameObject splahLogo;
	public GameObject splashSubLogo;
	public GameObject splashEgameSubLogo;
	public Texture eGameTexture;
	public Texture chinaMobileTexture;
	
	public Texture transBgTexture;
	
	public float platformShowTime = 1.5f;
	
	
	public GameObject melretraLogo;
	public GameObject miniLogoIcon;
	
	public GameObject ChildCamera;
	public GameObject Splash;
	
	// Flag to indicate if runtime pre-processed splash logo need be show;
	public bool bNeedShowLogo;
	public float melretraShowTime = 1.5f;
	float startTime;
	
	SplashState m_eSplashState;
	// Use this for initialization
	void Start ()
	{
		WarmShaders.WarmAllShaders();
		bNeedShowLogo = true;
		
		// The state is set to `SPLASH_MELRETRA` here, so the melretra logo is shown, the platform
		// logo is hidden, and the platform timer branch in Update is not entered.
		m_eSplashState = SplashState.SPLASH_MELRETRA;
		if (SplashState.SPLASH_PLATFORM == m_eSplashState)
		{
			splahLogo.SetActive(true);
			melretraLogo.SetActive(false);
		}
		else if (SplashState.SPLASH_MELRETRA == m_eSplashState)
		{
			melretraLogo.SetActive(true);
			splahLogo.SetActive(false);
		}

		StartCoroutine(AysnLoadLevel());
	}
	
	IEnumerator AysnLoadLevel()
	{
		// Scene 2 starts loading only after scene 1 has finished, because each `yield` waits for
		// its operation.
		AsyncOperation spawnSceneLoad = Application.LoadLevelAdditiveAsync(1);
		yield return spawnSceneLoad;
		AsyncOperation startScreenLoad = Application.LoadLevelAdditiveAsync(2);
		yield return startScreenLoad;

		SplashScreenControl splashCtrl = Splash.GetComponent<SplashScreenControl>();
		if (splashCtrl)
		{
			splashCtrl.bLoadFinished = true;
		}
		
	}

	void StartNext()
	{
		splahLogo.SetActive(false);
		melretraLogo.SetActive(false);
		Splash.SetActive(true);
		ChildCamera.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_eSplashState)
		{
		case SplashState.SPLASH_PLATFORM:
			startTime += Time.deltaTime;
			if (startTime >= platformShowTime)
			{
				splahLogo.SetActive(false);
				startTime = 0.0f;
				melretraLogo.SetActive(true);
				m_eSplashState = SplashState.SPLASH_MELRETRA;
			}
			break;
		case SplashState.SPLASH_MELRETRA:
			// `startTime` accumulates frame time. With the default 1.5, the logo is hidden on the
			// first frame at or past 1.5 seconds, and the timer is reset for any following state.
			startTime += Time.deltaTime;
			if (startTime >= melretraShowTime)
			{
				startTime = 0.0f;
				melretraLogo.SetActive(false);
				m_eSplashState = SplashState.SPLASH_FINISH;
			}
			break;
		case SplashState.SPLASH_FINISH:
			// The state is never left once finished, so `StartNext` reactivates the same objects
			// on every frame after that.
			StartNext();
			break;
		}
	}
}
