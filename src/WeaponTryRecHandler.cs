/*
 * Runs the weapon-trial dialog. `InitAllData` stores the offered item and HUD handler, shows a
 * demo picture, pauses the game and sets `bIsTrying`. The Yes buttons then equip the offered or a
 * randomly chosen weapon and resume play, or open the weapons store focused on the item. Back
 * restores the HUD, resumes and closes the dialog. The previously equipped weapon is recorded in
 * `HudHandling.curWeapon` before a trial weapon is equipped.
 */
using UnityEngine;

public class WeaponTryRecHandler : MonoBehaviour {
	public GameObject demoIcon;
	public Texture[] demoTextures = new Texture[3];
	private StoreItem curItem;
	
	public GameObject tryTips;
	
	private HudHandling hudHandler;
	
	public TextMesh weaponname;
	public Texture[] weaponPoolTextures = new Texture[5];
	static public bool bIsTrying = false;
	void Awake()
	{
	}
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void OnYesBtnClickNew()
	{
		if (hudHandler)
		 	hudHandler.EnableOtherUI(true);	
		
		UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
		
		// Positions in this list match positions in `NewDate.ActivityRandomWeaponProbability`, so
		// that array must not have more than nine entries.
		string[] strIDs = new string[9]{"pistol", "shotgun","uzi", "p90", "rifle", "light_machine_gun", "auto_launcher","plasma_rifle", "chicken_launcher"};
		
		int curIndex = GetRandomWeaponIndex();
		curItem = Store.GetStoreItem(strIDs[curIndex]);
		if (curItem != null)
		{
			// The current weapon is captured before `SetEquipped`, so `HudHandling` keeps the
			// weapon that was equipped before the trial.
			HudHandling.curWeapon = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Weapon);
			HudHandling.bIsTrying = true;
			curItem.SetEquipped(true);
			PauseGameControl.UnpauseStatic();
		}

	}
	public void OnYesBtnClick()
	{	
		
		if (hudHandler)
		 	hudHandler.EnableOtherUI(true);	
		
		UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
		
		// `bIsTrying` is static and set only by `InitAllData`, so this branch depends on an
		// earlier initialization having offered a trial.
		if (bIsTrying)
		{
			if(curItem != null)
			{
				HudHandling.curWeapon = Equipment.GetEquippedEquipment(Equipment.EquipmentType.Weapon);
				HudHandling.bIsTrying = true;
				curItem.SetEquipped(true);
				PauseGameControl.UnpauseStatic();
			}
		}
		else
		{
			//关闭本级的对话框
			InfoMessage.GetInstance().Hide();
			//然后在开始跳转,先展示武器列表，然后进入到武器的详细列表
			UIMenuManager.GetInstance().TransitionToMenu("StoreWeapons",  UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push);
			
			//进入到下一级的时候首先需要关心层级定位问题，让武器根据级别高亮
			JustStorePos();
		}
	}
	
	//!新的商店要关心这样的情况，主要是对StoreMenu进行定位的
	void JustStorePos()
	{
		UIMenu menu = UIMenuManager.GetInstance().GetMenu("StoreWeapons");
		
 		if (menu != null)
 		{
	 		StoreMenu storeMenu = menu.gameObject.GetComponent<StoreMenu>();
	 		if (storeMenu != null)
	 		{		
				//获取当前级定位，让下级页面获得焦点
		 		storeMenu.SetFocusOnItem(curItem);
	 		}	
 		}
	}	
	
	public void OnBackBtnClick()
	{
		//如果从UI界面点击过来的，则加载UI的控件，otherwise 
		if (hudHandler)
		 	hudHandler.EnableOtherUI(true);	
		//继续游戏相关
		PauseGameControl.UnpauseStatic();
		//退出试用和外部的对话框
		UIMenuManager.GetInstance().PopTransitionMenu(UIMenuManager.TransitionType.Back);
	}
	
	//0类型的时候都是相同的，获取当前级别应该到达的武器类型的文本展示
	public void InitAllData(int nOldType, int nShowType, int nIndex, StoreItem item, HudHandling tmpHandler)
	{
		hudHandler = tmpHandler;
	
		
		curItem = item;
		// A positive `nOldType` takes priority over `nShowType`. It must lie within 1–3 to index
		// `demoTextures`. Types 1 and 2 also set a fixed weapon label.
		if (nOldType > 0)
		{
			if (nOldType == 1)
			{
				weaponname.text = "冲锋枪"; 
			}
			else if (nOldType == 2)
			{
				weaponname.text = "轻机枪"; 
			}
			demoIcon.renderer.material.mainTexture = demoTextures[nOldType - 1];	
			if (hudHandler)
		 		hudHandler.EnableOtherUI(false);	
			//暂停当前游戏
			if (!PauseGameControl.Paused)
			 	PauseGameControl.PauseStatic();
			if (tryTips != null)
				tryTips.SetActive(true);
			bIsTrying = true;
		}
		else if (nShowType == 1)
		{
			// `nIndex` must lie within 0–4 to index `weaponPoolTextures`. If neither branch runs,
			// only the handler and item are stored, nothing is paused, and `bIsTrying` keeps its
			// old value.
			demoIcon.renderer.material.mainTexture = weaponPoolTextures[nIndex];	
			
			if (hudHandler)
		 		hudHandler.EnableOtherUI(false);	
			//暂停当前游戏
			if (!PauseGameControl.Paused)
			 	PauseGameControl.PauseStatic();
			if (tryTips != null)
				tryTips.SetActive(true);
			bIsTrying = true;
		}
	}
	
	string[] randomWeaponStrs = new string[9]{"pistol", "shotgun","uzi", "p90", "rifle", "light_machine_gun", "auto_launcher","plasma_rifle", "chicken_launcher"};
	//从概率数组里面弄一个出来
	int GetRandomWeaponIndex()
	{
		int index = 0;
		
		//生成1-99之间的随机数
		int roll = Random.Range (1, 100);
		
		int cumulative = 0;
		// Walks the cumulative probabilities until the sum reaches the roll in 1–99. With entries
		// 50, 30, 20, a roll of 60 passes 50 and stops at 80, giving index 1. If no sum reaches
		// the roll, index 0 is returned.
		for (int j = 0; j < NewDate.ActivityRandomWeaponProbability.Length; j ++)
		{
			cumulative += NewDate.ActivityRandomWeaponProbability [j];
			if (roll <= cumulative)
			{
				index = j;
				break;
			}
		}
		Debug.Log("rd: " + roll + "   index:  " + index);
		return index;
	}
}
