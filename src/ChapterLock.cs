///<summary>
/// 章节锁定脚本
///</summary>
using UnityEngine;

public class ChapterLock : MonoBehaviour {
	
	public TextMesh tipString;
	
	/// <summary>
	/// 当前章节
	/// </summary>
	int curIndex;
	void Update () {
		// The tip is rebuilt only when the menu's chapter index changes, so it is not rewritten
		// every frame.
		if(curIndex!=UIMenuManager.chapterIndex)
		{
			curIndex=UIMenuManager.chapterIndex;
			
			//当前章节要解锁的奖章数量
			int needMedalNum=0;
			switch(curIndex)
			{
			case 1:needMedalNum=25;break;
			case 2:needMedalNum=60;break;
			// Other chapters leave the text as it was, though curIndex still records them.
			default:return;
			}
			
			string msg="章节锁定!\r\n\r\n您需要"+needMedalNum+"颗奖章才能解锁该\r\n章节，是否前往商城解锁?";
			
			tipString.text=msg;
		}
	}
}
