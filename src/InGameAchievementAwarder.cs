/*
 * Turns engine messages (start, timer, rescue, shot, damage, kill, combo, pickup, purchase, equip)
 * into InGameAchievementManager calls. Each handler checks its event against three inspector
 * triggers (activateAchievement, awardWhen, breakChainWhen). When they match, it activates, then
 * reports, then resets, in that order. Only reports go through the HeroTime gate; activation and
 * reset always go through. Start caches the HeroTime instance and sets up the single repeating
 * timer, so gated awards and periodic triggers depend on it having run.
 */
using UnityEngine;
using LitJson;

public class InGameAchievementAwarder : MonoBehaviour {

  /// <summary>
  /// These values also drive activateAchievement. Only awardWhen honors OnPurchased. Custom matches
  /// no handler, so it acts only through direct public calls.
  /// </summary>
  public enum AwardWhen { Custom = 0, Start = 1, OnKill = 2, OnRescue = 3, OnAddMultiplier = 4, OnPickedUp = 5, OnPurchased = 6, OnEquip = 7, OnDequip = 8, OnDamaged = 9, OnShot = 10, OnAddCombo = 11, Periodicly = 12, OnForceKill = 13 };
  public AwardWhen awardWhen;
  /// <summary>
  /// The numbers are shifted against AwardWhen because Never comes first, so casting between the
  /// two enums picks the wrong event. Never and Custom match no handler.
  /// </summary>
  public enum BreakChainWhen { Never = 0, Custom = 1, Start = 2, OnKill = 3, OnRescue = 4, OnAddMultiplier = 5, OnPickedUp = 6, OnEquip = 7, OnDequip = 8, OnDamaged = 9, OnShot = 10, OnAddCombo = 11, Periodicly = 12, OnForceKill = 13 };
  public BreakChainWhen breakChainWhen;
  public AwardWhen activateAchievement;
  public string achievementID = string.Empty;
  public int achievementValue = 1;

  public bool requiresHeroTimeActive = false;
  /// <summary>
  /// Seconds used as both the first delay and the repeat delay of OnElapsed. It must be above 0
  /// whenever any trigger is Periodicly.
  /// </summary>
  public int periodicInterval = 0;
  /// <summary>
  /// Set only in Start and only when requiresHeroTimeActive is true. Otherwise it stays null.
  /// </summary>
  private HeroTime heroTime;

  /// <summary>
  /// Check for HeroTime to be active before awarding the achievement as needed. Returns true if the achievement could be awarded in this context.
  /// </summary>
  private bool CheckHeroTimeConditionOk() {
    if(!requiresHeroTimeActive) {
      return true;
    }
    // A null heroTime blocks the award. This happens before Start has run, or when no instance was
    // found.
    if(requiresHeroTimeActive && heroTime != null && heroTime.Active()) {
      return true;
    }

    return false;
  }

  //
  // *** PUBLIC ***
  //
  public void AwardAchievement() {
    if(!CheckHeroTimeConditionOk()) {
      return;
    }
    
    InGameAchievementManager.ReportAchievement(achievementID, achievementValue);
  }
  /// <summary>
  /// customValue replaces achievementValue. The combo and multiplier handlers use this to report
  /// their counts.
  /// </summary>
  public void AwardAchievement(int customValue) {
    if(!CheckHeroTimeConditionOk()) {
      return;
    }

    InGameAchievementManager.ReportAchievement(achievementID, customValue);
  }
  public void AwardAchievement(string customAchievementID, int customValue) {
    if(!CheckHeroTimeConditionOk()) {
      return;
    }

    InGameAchievementManager.ReportAchievement(customAchievementID, customValue);
  }
  public void AwardAchievement(string customAchievementID) {
    if(!CheckHeroTimeConditionOk()) {
      return;
    }

    InGameAchievementManager.ReportAchievement(customAchievementID, achievementValue);
  }

  /// <summary>
  /// Not subject to the HeroTime gate, unlike the AwardAchievement overloads.
  /// </summary>
  public void ActivateAchievement() {
    InGameAchievementManager.ActivateAchievement(achievementID);
  }
  public void ActivateAchievement(string customAchievementID) {
    InGameAchievementManager.ActivateAchievement(customAchievementID);
  }

  /// <summary>
  /// Also ungated, so a chain can be broken even while HeroTime is inactive.
  /// </summary>
  public void ResetAchievement() {
    InGameAchievementManager.ResetAchievement(achievementID);
  }
  public void ResetAchievement(string customAchievementID) {
    InGameAchievementManager.ResetAchievement(customAchievementID);
  }


  private void Start() {
    // If requiresHeroTimeActive is switched on after Start, heroTime stays null and every award is
    // dropped.
    if(requiresHeroTimeActive) {
      heroTime = HeroTime.GetInstance();
    }

    if(activateAchievement == AwardWhen.Start) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.Start) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.Start) {
      ResetAchievement();
    }

    // One timer serves all three triggers, and OnElapsed decides which actions apply. If the
    // interval is 0 or negative, only an error is logged and no periodic action ever runs.
    if(awardWhen == AwardWhen.Periodicly || activateAchievement == AwardWhen.Periodicly || breakChainWhen == BreakChainWhen.Periodicly) {
      if(periodicInterval > 0) {
        // The string must name the OnElapsed method. With an interval of 5, calls come at 5, 10,
        // 15 seconds and so on.
        InvokeRepeating("OnElapsed", periodicInterval, periodicInterval);
      }
      else {
        Debug.LogError("InGameAchievementAwarder.Start() periodicInterval must be greater than 0.");
      }
    }

  }

  private void OnElapsed() {
    if(activateAchievement == AwardWhen.Periodicly) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.Periodicly) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.Periodicly) {
      ResetAchievement();
    }
  }

  private void OnRescued() {
    if(activateAchievement == AwardWhen.OnRescue) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnRescue) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnRescue) {
      ResetAchievement();
    }
  }

  private void OnShot(Shootable.OnShotParameters parmeters) {
    if(activateAchievement == AwardWhen.OnShot) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnShot) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnShot) {
      ResetAchievement();
    }
  }

  private void OnDamaged(Health.OnDamagedParameters parmeters) {
    if(activateAchievement == AwardWhen.OnDamaged) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnDamaged) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnDamaged) {
      ResetAchievement();
    }
  }

  /// <summary>
  /// gameOver is ignored. The same actions run whether or not the kill ends the game.
  /// </summary>
  private void OnKill(bool gameOver) {
    if(activateAchievement == AwardWhen.OnKill) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnKill) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnKill) {
      ResetAchievement();
    }
  }

  private void OnForceKill() {
    if(activateAchievement == AwardWhen.OnForceKill) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnForceKill) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnForceKill) {
      ResetAchievement();
    }
  }

  /// <summary>
  /// The combo count is reported as the value, so a combo of 3 reports 3, not achievementValue.
  /// </summary>
  private void OnAddCombo(int comboCount) {
    if(activateAchievement == AwardWhen.OnAddCombo) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnAddCombo) {
      AwardAchievement(comboCount);
    }

    if(breakChainWhen == BreakChainWhen.OnAddCombo) {
      ResetAchievement();
    }
  }

  /// <summary>
  /// As with combos, multiplierCount becomes the reported value in place of achievementValue.
  /// </summary>
  private void OnAddMultiplier(int multiplierCount) {
    if(activateAchievement == AwardWhen.OnAddMultiplier) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnAddMultiplier) {
      AwardAchievement(multiplierCount);
    }

    if(breakChainWhen == BreakChainWhen.OnAddMultiplier) {
      ResetAchievement();
    }
  }

  private void OnPickedUp() {
    if(activateAchievement == AwardWhen.OnPickedUp) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnPickedUp) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnPickedUp) {
      ResetAchievement();
    }
  }

  /// <summary>
  /// A purchase only ever awards. Activate and reset triggers are not checked here.
  /// </summary>
  private void OnStoreItemPurchased(StoreItem item) {
    if(awardWhen == AwardWhen.OnPurchased) {
      AwardAchievement();
    }
  }

  private void OnEquip(Equipment equipment) {
    if(activateAchievement == AwardWhen.OnEquip) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnEquip) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnEquip) {
      ResetAchievement();
    }
  }

  private void OnDequip(Equipment equipment) {
    if(activateAchievement == AwardWhen.OnDequip) {
      ActivateAchievement();
    }

    if(awardWhen == AwardWhen.OnDequip) {
      AwardAchievement();
    }

    if(breakChainWhen == BreakChainWhen.OnDequip) {
      ResetAchievement();
    }
  }
}
