/*
 * Decides whether an enemy wears its hat and, when it dies, drops the hat and arms a bonus. In
 * play mode Awake runs ActivateHat once, which either destroys the hat node or raises the
 * CharlieShooting danger chance, and then disables the component. In the editor, Update shows or
 * hides the hat to match hasHat.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CharlieHatActivator : MonoBehaviour
{
    public GameObject hatNode;
    public bool hasHat = true;
    public float extraHatDangerShotPercentage = 0.5f;
    public bool addExtraDanger = true;
    public string notRemovedOnKilLAchievementID = string.Empty;

    public void ActivateHat()
    {
        // The component disables itself at the end, so this runs at most once.
        if (!enabled)
            return;
        
        if (GameModeManager.GetGameMode() == GameModes.Timebomb)
        {
            // In Timebomb mode the inspector setting is replaced by a random roll that is true
            // about 55% of the time.
            hasHat = UnityEngine.Random.value > 0.45f;    
        }

        if (hasHat == false)
        {
            Destroy(hatNode);
            return;
        }
        else
        {
            if (addExtraDanger)
            {
                CharlieShooting shooting = GetComponent<CharlieShooting>();
                // Requires a CharlieShooting component on the same object.
                shooting.dangerShotPercentage += extraHatDangerShotPercentage;
            }
        }
        enabled = false;
    }

    void Awake()
    {
        if (Application.isPlaying)
            ActivateHat();
    }

    void Update()
    {
        if (!Application.isPlaying && hatNode != null && hasHat != hatNode.activeSelf)
        {
            hatNode.SetActive(hasHat);
        }
    }

    void OnKill(bool gameOver)
    {
        
        // The hat node is null once ActivateHat has destroyed it.
        if (hatNode == null)
            return;

        BlinkerParameters blinker = hatNode.GetComponent<BlinkerParameters>();
        CharlieHatShot hatShot = hatNode.GetComponent<CharlieHatShot>();

        if (blinker != null)
            blinker.StartBlink();
        if (hatShot != null)
        {
            // A hat still attached at death is dropped, and the configured achievement is reported
            // if one is set.
            if (hatShot.dropOnDeath && !hatShot.Dropped)
            {
                if (notRemovedOnKilLAchievementID != string.Empty)
                {
                    InGameAchievementManager.ReportAchievement(notRemovedOnKilLAchievementID, 1);
                }
                hatShot.Drop();
            }
        }

        if (hatShot != null && hatShot.hatShotAwardMessage != null)
        {
            // Lets a later shot at the fallen hat also report grave_robber.
            hatShot.awardGraveRobberOnShot = true;
        }
        
    }
}
