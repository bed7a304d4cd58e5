/*
 * When enabled, calls PauseGameControl.UnpauseStatic and, 1.5 seconds later, if
 * PauseUIControl.IsGameingNow is 1, resets it to 0, pushes the HUD menu and deactivates self.
 */
using UnityEngine;

public class ActionCannotequetDis : MonoBehaviour
{
    public GameObject self;
    void OnEnable()
    {
        PauseGameControl.UnpauseStatic();
        Invoke("DisSelf",1.5f);
    }
    void DisSelf()
    {
        if (PauseUIControl.IsGameingNow == 1)
        {
            PauseUIControl.IsGameingNow = 0;
            UIMenuManager.GetInstance().TransitionToMenu("HUD", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
            self.SetActive(false);
        }
    }
}
