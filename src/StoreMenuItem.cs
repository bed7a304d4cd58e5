/*
 * Drives one row of the store menu for a single StoreItem. Initialise binds the row to its item
 * and parent StoreMenu and fills the heading, description, icon and coin promo badge.
 * UpdateStoreItem later refreshes the heading, quantity, stat bars or description, and picks which
 * of the purchase, weapon equip-and-upgrade or equip panels shows, with its cost text. Pressed
 * selects the item through the shared static currentMenuItem and has the store refresh every row.
 * The static currentConfirmItem marks the row whose confirm slide is up; LateUpdate and
 * HideCurrentConfirm close it, and OnDisable resets it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// handles an item in the store menu, also needs to handle switching between a purchase and equip option
/// </summary>
public class StoreMenuItem : MonoBehaviour {
  /// <summary>
  /// LateUpdate hides the confirm once inputFrameCount exceeds this, so input must arrive on three
  /// frames in a row (3 &gt; 2) before the slide closes.
  /// </summary>
  private const int frameCountThreshold = 2;

  public TextMesh heading;
  public TextMesh description;
  public GameObject powerDetail;
  public GameObject purchase;
  public GameObject weaponEquipAndUpgrade;
  public GameObject equip;
  public TextMesh purchaseText;
  public TextMesh weaponEquipText;
  public TextMesh weaponUpgradeText;
  public TextMesh equipText;
  public TextMesh costText;
  public GameObject buyText;
  /// <summary>
  /// Holds the price with its currency suffix or the upgrade cost; it is cleared for owned clothes
  /// and for weapons that can't be upgraded.
  /// </summary>
  public TextMesh appStoreCostText;
  public Material canAffordMaterial;
  public Material cantAffordMaterial;
  public Material equippedMaterial;

  public TextMesh quantityDisplay;

  public Renderer icon;

  public Transform positionNode;

  public Renderer purchasedIcon;

  public UIElement uiElement;

  // for confirm the purchase
  public SlideOnOff confirmOnOff;
  public Renderer[] confirmRenderers; // renderers to switch off / on when the confirm on/off animation is in progress

  /// <summary>
  /// The badge is switched on in Initialise only for coin items whose ID is coins_3, coins_4 or
  /// coins_5; every other item hides it.
  /// </summary>
  public GameObject promotOff;
  public Renderer promotOffIcon;
  public Texture promotOff9;
  public Texture promotOff8;
  /// <summary>
  /// Each stat has three bars: the plain one shows the current level, BG1 the next level and BG2
  /// the highest level, all sized by setPowerAfterGetData.
  /// </summary>
  public Transform fireRateTr;
  public Transform fireRateTrBG1;
  public Transform fireRateTrBG2;
  public Transform attackPowerTr;
  public Transform attackPowerTrBG1;
  public Transform attackPowerTrBG2;
  public Transform clipTr;
  public Transform clipTrBG1;
  public Transform clipTrBG2;

  public GameObject weaponUpgradeBtn;

  private StoreItem storeItem;

  // the store the menu item is currently in
  private StoreMenu store;

  // how free space is there to the right of text
  private float maxTextWidth;

  private string lockedDescriptionText = "在#RANK军衔等级解锁，加油!";
  public string rankLockedPrefixText = "马上解锁!";

  /// <summary>
  /// The currently selected menu item
  /// </summary>
  public static StoreMenuItem currentMenuItem = null;

  /// <summary>
  /// This is a bit of a hack to handle when a new cutscene starts and someone has an old store item selected
  /// </summary>
  private static StoreMenuItem currentConfirmItem;

  /// <summary>
  /// Counts frames in a row with input while this row is the confirm item and its uiElement is
  /// Normal; it drops to 0 on any other frame and on disable.
  /// </summary>
  private int inputFrameCount;

  private static Dictionary<string, int> dj;

  /// <summary>
  /// Gets the store item.
  /// </summary>
  /// <value>The store item.</value>
  public StoreItem StoreItem {
    get {
      return storeItem;
    }
  }
  /// <summary>
  /// Divisors for fire rate, attack power and clip, in that order; a stat equal to its divisor
  /// fills a whole bar, e.g. a fire rate of 7.5 gives 7.5 / 15 = 0.5.
  /// </summary>
  private float[] maxPowers = new float[] { 15, 40, 60 };
  /// <summary>
  /// Awake this instance.
  /// </summary>
  private void Awake() {
    // The description width is measured once, before any text is assigned to it, and kept in
    // maxTextWidth.
    maxTextWidth = TextBoundsHelper.GetTextMeshWidth(description);
  }

  /// <summary>
  /// Initialise the specified parentStore, newStoreItem and localPosition.
  /// </summary>
  /// <param name="parentStore">Parent store.</param>
  /// <param name="newStoreItem">New store item.</param>
  /// <param name="localPosition">Local position.</param>
  public void Initialise(StoreMenu parentStore, StoreItem newStoreItem, Vector3 localPosition) {
    gameObject.name = "StoreMenuItem " + newStoreItem.name;

    storeItem = newStoreItem;

    store = parentStore;

    positionNode.localPosition = localPosition;

    // special case for certain items to change the heading
    if (storeItem.purchaseType == StoreItem.PurchaseType.Consumable && storeItem.purchaseQuantity > 1) {
      // Bundled consumables get a quantity prefix, e.g. quantity 5 reads "5 X " followed by the
      // title; single items show the plain title.
      heading.text = storeItem.purchaseQuantity.ToString() + " X " + storeItem.displayTitle;
    } else {
      heading.text = storeItem.displayTitle;
    }

    SetDescriptionText();

    LoadIcon();

    // The promo badge is decided here; nothing else in this class changes it after Initialise.
    if (newStoreItem.category == StoreItem.Category.Coins) {
      if (newStoreItem.storeItemID == "coins_3") {
        promotOff.SetActive(true);
      } else if (newStoreItem.storeItemID == "coins_4") {
        promotOff.SetActive(true);
      } else if (newStoreItem.storeItemID == "coins_5") {
        promotOff.SetActive(true);
      } else {
        promotOff.SetActive(false);
      }
    } else {
      promotOff.SetActive(false);
    }

    // The purchased icon starts hidden every time a row is initialised, including rows reused for
    // another item.
    purchasedIcon.enabled = false;
  }

  public void LoadIcon() {
    // Reading Renderer.material gives this renderer its own material instance, so setting _MainTex
    // changes only this row's icon.
    icon.material.SetTexture("_MainTex", storeItem.Icon);
  }

  /// <summary>
  /// Sets the power detail.
  /// </summary>
  private void SetPowerDetail() {
    float fireRateBigger, attactPowerBigger, clipBigger;
    float myFireRate, myAttackPower, myClip;
    float maxFireRate, maxAttackPower, maxClip;
    // A level of -1 reads the level-0 row for current stats, and the next-level checks below then
    // leave nextlevel at zero, so the BG1 bars collapse to zero width.
    int weaponLevel = storeItem.weaponlevel == -1 ? 0 : storeItem.weaponlevel;
    Vector3 my = new Vector3(0, 0, 0);
    Vector3 nextlevel = new Vector3(0, 0, 0);
    Vector3 maxvalue = new Vector3(0, 0, 0);
    // Each weapon ID picks a NewDate table with one Vector3 per level; the next level is read only
    // when one exists, and the maximum is the last row. An unknown ID leaves all three vectors at
    // zero, so every bar shrinks to nothing.
    switch (storeItem.storeItemID) {
      case "pistol":
        my = NewDate.PistolProperty[weaponLevel];
        // For a five-row table at level 4, 4 < 4 fails, so nextlevel stays zero and the BG1 bars
        // are empty at the top level.
        if (weaponLevel < NewDate.PistolProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.PistolProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.PistolProperty[NewDate.PistolProperty.Length - 1];
        break;
      case "shotgun":
        my = NewDate.ShotgunProperty[weaponLevel];
        if (weaponLevel < NewDate.ShotgunProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.ShotgunProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.ShotgunProperty[NewDate.ShotgunProperty.Length - 1];
        break;

      case "uzi":
        my = NewDate.UziProperty[weaponLevel];
        if (weaponLevel < NewDate.UziProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.UziProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.UziProperty[NewDate.UziProperty.Length - 1];
        break;

      case "p90":
        my = NewDate.SG90Property[weaponLevel];
        if (weaponLevel < NewDate.SG90Property.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.SG90Property[weaponLevel + 1];
        }
        maxvalue = NewDate.SG90Property[NewDate.SG90Property.Length - 1];
        break;

      case "rifle":
        my = NewDate.RifleProperty[weaponLevel];
        if (weaponLevel < NewDate.RifleProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.RifleProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.RifleProperty[NewDate.RifleProperty.Length - 1];
        break;
      case "light_machine_gun":
        my = NewDate.LightGunProperty[weaponLevel];
        if (weaponLevel < NewDate.LightGunProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.LightGunProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.LightGunProperty[NewDate.LightGunProperty.Length - 1];
        break;

      case "auto_launcher":
        my = NewDate.AutoLauncherProperty[weaponLevel];
        if (weaponLevel < NewDate.AutoLauncherProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.AutoLauncherProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.AutoLauncherProperty[NewDate.AutoLauncherProperty.Length - 1];
        break;

      case "plasma_rifle":
        my = NewDate.PlasmaProperty[weaponLevel];
        if (weaponLevel < NewDate.PlasmaProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.PlasmaProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.PlasmaProperty[NewDate.PlasmaProperty.Length - 1];
        break;

      case "chicken_launcher":
        my = NewDate.ChickenLauncherProperty[weaponLevel];
        if (weaponLevel < NewDate.ChickenLauncherProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.ChickenLauncherProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.ChickenLauncherProperty[NewDate.ChickenLauncherProperty.Length - 1];
        break;

      case "minigun":
        my = NewDate.ChainGunProperty[weaponLevel];
        if (weaponLevel < NewDate.ChainGunProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.ChainGunProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.ChainGunProperty[NewDate.ChainGunProperty.Length - 1];
        break;

      case "silenced_pistol":
        my = NewDate.SilencedPistolProperty[weaponLevel];
        if (weaponLevel < NewDate.SilencedPistolProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.SilencedPistolProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.SilencedPistolProperty[NewDate.SilencedPistolProperty.Length - 1];
        break;

      case "automatic_shotgun":
        my = NewDate.AutoShotGunProperty[weaponLevel];
        if (weaponLevel < NewDate.AutoShotGunProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.AutoShotGunProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.AutoShotGunProperty[NewDate.AutoShotGunProperty.Length - 1];
        break;

      case "auto_sniper":
        my = NewDate.AutoSniperProperty[weaponLevel];
        if (weaponLevel < NewDate.AutoSniperProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.AutoSniperProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.AutoSniperProperty[NewDate.AutoSniperProperty.Length - 1];
        break;

      case "quadzooka":
        my = NewDate.QuadzookaProperty[weaponLevel];
        if (weaponLevel < NewDate.QuadzookaProperty.Length - 1 && storeItem.weaponlevel != -1) {
          nextlevel = NewDate.QuadzookaProperty[weaponLevel + 1];
        }
        maxvalue = NewDate.QuadzookaProperty[NewDate.QuadzookaProperty.Length - 1];
        break;
      default:
        break;
    }
    // Vector components are read as x = fire rate, y = attack power, z = clip, matching the order
    // of maxPowers.
    myFireRate = my.x;
    myAttackPower = my.y;
    myClip = my.z;

    attactPowerBigger = nextlevel.y;
    fireRateBigger = nextlevel.x;
    clipBigger = nextlevel.z;

    maxFireRate = maxvalue.x;
    maxAttackPower = maxvalue.y;
    maxClip = maxvalue.z;

    setPowerAfterGetData(fireRateTr, myFireRate, maxPowers[0]);
    setPowerAfterGetData(attackPowerTr, myAttackPower, maxPowers[1]);
    setPowerAfterGetData(clipTr, myClip, maxPowers[2]);

    setPowerAfterGetData(fireRateTrBG1, fireRateBigger, maxPowers[0]);
    setPowerAfterGetData(attackPowerTrBG1, attactPowerBigger, maxPowers[1]);
    setPowerAfterGetData(clipTrBG1, clipBigger, maxPowers[2]);

    setPowerAfterGetData(fireRateTrBG2, maxFireRate, maxPowers[0]);
    setPowerAfterGetData(attackPowerTrBG2, maxAttackPower, maxPowers[1]);
    setPowerAfterGetData(clipTrBG2, maxClip, maxPowers[2]);
  }
  /// <summary>
  /// Scales the bar's x to the ratio and moves its centre to (ratio - 1) / 2, which keeps the left
  /// edge at -0.5 for a bar one unit wide and centred. E.g. a ratio of 0.4 gives scale 0.4 and
  /// position -0.3, so the bar spans -0.5 to -0.1. Ratios above 1 reach past 0.5.
  /// </summary>
  private void setPowerAfterGetData(Transform tr, float myPower, float maxPower) {
    float power = myPower / maxPower;
    tr.transform.localScale = new Vector3(power, tr.transform.localScale.y, tr.transform.localScale.z);
    tr.transform.localPosition = new Vector3((power - 1) / 2, tr.transform.localPosition.y, tr.transform.localPosition.z);
  }

  /// <summary>
  /// Sets the description text.
  /// </summary>
  private void SetDescriptionText() {
    // Each underscore in the description becomes a line break, with none after the last piece:
    // "a_b_c" becomes "a", "b" and "c" on three lines. A description with no underscore is used as
    // is.
    string[] splitedStr = storeItem.description.Split('_');

    string desStr = string.Empty;
    for (int i = 0; i < splitedStr.Length; i++) {
      if (i == splitedStr.Length - 1) {
        desStr += splitedStr[i];
      } else {
        desStr += (splitedStr[i] + "\n");
      }
    }
    description.text = desStr;
  }


  /// <summary>
  /// Updates the store item.
  /// </summary>
  /// <param name="totalCoins">Total coins.</param>
  public void UpdateStoreItem(int totalCoins) {
    // call OnUpdateStoreItem message on any components that are in the store item object
    // this will allow store item objects to react as appropriate
    storeItem.SendMessage("OnUpdateStoreItem", SendMessageOptions.DontRequireReceiver);

    // update the heading with the rank level, if there is one
    heading.text = storeItem.displayTitle + ((storeItem.weaponlevel > 0) ? "+" + storeItem.weaponlevel : string.Empty);

    // The count is shown only for consumables flagged showConsumableQuantity; every other item
    // clears the field, so old values don't linger when the row is reused.
    if (storeItem.purchaseType == StoreItem.PurchaseType.Consumable && storeItem.showConsumableQuantity) {
      quantityDisplay.text = storeItem.GetQuantity().ToString();
    } else {
      quantityDisplay.text = string.Empty;
    }

    int quantity = storeItem.GetQuantity();
    bool requisitesMet = storeItem.ArePrerequisitesMet();
    // A level of -1 or above swaps the description for the stat bars; anything below -1 hides the
    // bars and rebuilds the description text.
    if (storeItem.weaponlevel >= -1) {
      powerDetail.SetActive(true);
      description.gameObject.SetActive(false);
      SetPowerDetail();
    } else {
      powerDetail.SetActive(false);
      description.gameObject.SetActive(true);
      SetDescriptionText();
    }
    // Panel choice: a weapon at level 0 or above gets equip-and-upgrade, a weapon below 0 gets
    // purchase, clothes with a quantity above 0 get equip, and everything else gets purchase.
    if (storeItem.category == StoreItem.Category.Weapons) {
      if (storeItem.weaponlevel >= 0) {
        purchase.SetActive(false);
        weaponEquipAndUpgrade.SetActive(true);
        equip.SetActive(false);

        if (storeItem.equipment != null && storeItem.equipment.IsEquipped()) {
          weaponEquipText.text = "已装备";
        } else {
          weaponEquipText.text = "装备";
        }
        // The upgrade price is looked up by the current level, e.g. level 2 reads entry 2 of
        // GunUpdateNeedCoins. When no upgrade is possible, the upgrade button's collider is
        // switched off so it can't be pressed.
        if (storeItem.isweaponCanUp()) {
          weaponUpgradeText.text = "升级";
          appStoreCostText.text = string.Empty + NewDate.GunUpdateNeedCoins[storeItem.weaponlevel] + "金币";
        } else {
          weaponUpgradeText.text = "已满级";
          appStoreCostText.text = string.Empty;
          weaponUpgradeBtn.GetComponent<BoxCollider>().enabled = false;
        }
      } else {
        purchase.SetActive(true);
        weaponEquipAndUpgrade.SetActive(false);
        equip.SetActive(false);
        // The suffix depends on the currency: RealWorld items get the real-money suffix and all
        // others the coin suffix, e.g. cost 300 in coins gives "300" plus the coin suffix.
        appStoreCostText.text = string.Empty + storeItem.cost + ((storeItem.currencyType == StoreItem.CurrencyType.RealWorld) ? "元" : "金币");
      }
    } else if ((storeItem.GetQuantity() > 0) && (storeItem.category == StoreItem.Category.Clothes)) {
      purchase.SetActive(false);
      weaponEquipAndUpgrade.SetActive(false);
      equip.SetActive(true);
      appStoreCostText.text = string.Empty;
      if (storeItem.equipment != null && storeItem.equipment.IsEquipped()) {
        equipText.text = "已装备";
      } else {
        equipText.text = "装备";
      }
    } else {
      purchase.SetActive(true);
      weaponEquipAndUpgrade.SetActive(false);
      equip.SetActive(false);
      appStoreCostText.text = string.Empty + storeItem.cost + ((storeItem.currencyType == StoreItem.CurrencyType.RealWorld) ? "元" : "金币");
    }

  }

  /// <summary>
  /// Sets the confirm off.
  /// </summary>
  /// <param name="render">If set to <c>true</c> render.</param>
  private void SetConfirmRenderers(bool render) {
    // Null entries in confirmRenderers are skipped, so gaps in the inspector array do no harm.
    for (int i = 0; i < confirmRenderers.Length; i++) {
      if (confirmRenderers[i] != null) {
        confirmRenderers[i].enabled = render;
      }
    }
  }

  /// <summary>
  /// Raises the disable event.
  /// </summary>
  private void OnDisable() {
    // If this row owns the open confirm, the slide is reset at once and the static reference is
    // cleared, so a later store screen doesn't act on a row that is no longer shown.
    if (currentConfirmItem != null && currentConfirmItem == this) {
      confirmOnOff.ResetAtEndOfOff();
      currentConfirmItem = null;
    }
    SetConfirmRenderers(false);
    inputFrameCount = 0;
  }

  /// <summary>
  /// Clothes can't be equipped when IsGameingNow is 1; a popup menu is pushed instead. During the
  /// three listed activity types the call returns silently. Otherwise the item is equipped only if
  /// it isn't already, and then every row is refreshed.
  /// </summary>
  public void SetEquip() {
    if (PauseUIControl.IsGameingNow == 1 && storeItem.category == StoreItem.Category.Clothes) {
      UIMenuManager.GetInstance().TransitionToMenu("ActionCannotequet", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
      return;
    }
    if (ActivityManager.GetActivityType() == ActivityType.Wensday ||
       ActivityManager.GetActivityType() == ActivityType.Saturday || ActivityManager.GetActivityType() == ActivityType.Sunday) {
      return;
    }
    if (!storeItem.equipment.IsEquipped()) {
      storeItem.SetEquip();
    }
    if (store != null) {
      store.UpdateStoreItems();
    }
  }

  /// <summary>
  /// Called from uiElement.
  /// </summary>
  public void Pressed() {
    // Nothing happens unless the item can be purchased. Another row's open confirm is closed
    // first, then this row becomes currentMenuItem before Selected runs, and the store refreshes
    // every row so their panels and text match.
    if (storeItem.CanPurchase()) {
      if (currentConfirmItem != null && currentConfirmItem != this) {
        // a confirm is in progress, turn it off
        HideCurrentConfirm();
      }
      // 如果是武器则可以强制关闭试用
      if (storeItem.category == StoreItem.Category.Weapons) {
        // All three trial fields are cleared together, so the HUD sees no trial weapon, a demo
        // count of 0 and no trial in progress.
        if (HudHandling.bIsTrying) {
          HudHandling.curWeapon = null;
          HudHandling.iDemo = 0;
          HudHandling.bIsTrying = false;
        }
      }
      currentMenuItem = this;
      storeItem.Selected();

      if (store != null) {
        store.UpdateStoreItems();
      }
    }
  }

  /// <summary>
  /// Lates the update, needed to check if the key presses were already down when the confirm window becomes enabled
  /// this insures that a key press down message isn't lost
  /// </summary>
  public void LateUpdate() {
    // Counting happens only while this row holds the confirm and its button is back in the Normal
    // state, so the press that opened the confirm isn't counted.
    if (currentConfirmItem == this && uiElement.State == UIElement.UIElementState.Normal) {
      // this store item was pressed to bring up the confirm
      if (InputManager.inputData.Count > 0) {
        inputFrameCount++;
      } else {
        inputFrameCount = 0;
      }
    } else {
      inputFrameCount = 0;
    }

    // if input events has come in at least enough frames to cover the delay, dismiss the confirm
    if (inputFrameCount > StoreMenuItem.frameCountThreshold) {
      // The counter is zeroed as well, so the next confirm needs a fresh run of input frames.
      HideCurrentConfirm();
      inputFrameCount = 0;
    }
  }

  /// <summary>
  /// Hides the confirm purchase message, if there is one
  /// </summary>
  public static void HideCurrentConfirm() {
    // The slide is played only when there is a confirm item with a slide; the reference is cleared
    // in every case, so calling this with nothing open is harmless.
    if (currentConfirmItem != null && currentConfirmItem.confirmOnOff != null) {
      currentConfirmItem.confirmOnOff.SlideOff();
    }

    currentConfirmItem = null;
  }

}
