/*
 * Sets which pause menu buttons can be pressed each time the menu is enabled; it blocks a button
 * by disabling its collider and greying its label. Until the "firstInPause" preference is nonzero
 * every button is blocked. After that, restart and armory are blocked depending on the current
 * activity type.
 */
using UnityEngine;

public class PauseUIControl : MonoBehaviour {

    public GameObject MainMenuBtn;
    public UIButton rBtn;
    public UIButton hBtn;
    public GameObject AmoryBtn;
    public GameObject RestartBtn;
    public MeshRenderer AmoryText;
    public MeshRenderer RestartText;
    public MeshRenderer mainMenuText;

    public Material mGrey;
    public Material mGloden;
    public Material mBlue;
    /// <summary>
    /// A static flag that SetIsGame sets to 1; nothing in this class reads it or resets it.
    /// </summary>
    public static int IsGameingNow = 0;
    public void SetIsGame()
    {
        IsGameingNow = 1;
    }
	// Use this for initialization
	void OnEnable ()
    {
        // GetInt defaults to 0, so a missing key blocks all buttons.
        if (PlayerPrefs.GetInt("firstInPause", 0) == 0)
        {
            rBtn.GetComponent<BoxCollider>().enabled = false;
            hBtn.GetComponent<BoxCollider>().enabled = false;
            MainMenuBtn.GetComponent<BoxCollider>().enabled = false;
            AmoryBtn.GetComponent<BoxCollider>().enabled = false;
            RestartBtn.GetComponent<BoxCollider>().enabled = false;
            mainMenuText.material = mGrey;
            RestartText.material = mGrey;
            AmoryText.material = mGrey;
        
        }
        else
        {
            // rBtn and hBtn have no label materials here; only their colliders change.
            rBtn.GetComponent<BoxCollider>().enabled = true;
            hBtn.GetComponent<BoxCollider>().enabled = true;
            MainMenuBtn.GetComponent<BoxCollider>().enabled = true;
            AmoryBtn.GetComponent<BoxCollider>().enabled = true;
            RestartBtn.GetComponent<BoxCollider>().enabled = true;
            
            mainMenuText.material = mBlue;
            RestartText.material = mBlue;
            AmoryText.material = mGloden;

            // Example: a Daily activity blocks restart but leaves the armory gold; Wensday,
            // Saturday and Sunday block both buttons.
            if (ActivityManager.GetActivityType() == ActivityType.Daily || ActivityManager.GetActivityType() == ActivityType.Wensday || ActivityManager.GetActivityType() == ActivityType.Saturday || ActivityManager.GetActivityType() == ActivityType.Sunday )
            {
                RestartBtn.GetComponent<BoxCollider>().enabled = false;
                RestartText.material = mGrey;
            }
            else
            {
                RestartBtn.GetComponent<BoxCollider>().enabled = true;
                RestartText.material = mBlue;
            }

            // Checked after the restart rule, so for these activities both labels end up grey.
            if (ActivityManager.GetActivityType() == ActivityType.Wensday || ActivityManager.GetActivityType() == ActivityType.Saturday || ActivityManager.GetActivityType() == ActivityType.Sunday)
            {
                AmoryBtn.GetComponent<BoxCollider>().enabled = false;
                AmoryText.material = mGrey;
            }
            else
            {
                AmoryBtn.GetComponent<BoxCollider>().enabled = true;
                AmoryText.material = mGloden;
            }
        }
	}
}
