/*
 * Sets the lock message for SelectedLevel each time the object is enabled, using the medal
 * requirement table of that level's chapter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelLock : MonoBehaviour {
    public TextMesh tipString;
    private int curIndex;
    private PersistantLevelDataManager levelData;

    public static int SelectedLevel;

    public int[] CurrentChapterNeedMedal = new int[16];
    private void Awake()
    {
        if (levelData == null)
        {
            levelData = PersistantLevelDataManager.GetInstance();
        }
    }

    private void OnEnable()
    {
        curIndex = levelData.GetChapterIndex (SelectedLevel );

        if (curIndex == 0){
            // Chapters 0–2 map to their own tables; any other index keeps the previous array.
            CurrentChapterNeedMedal = NewDate.Chapter1NeedMedal;
        }else if (curIndex == 1){
            CurrentChapterNeedMedal = NewDate.Chapter2NeedMedal;
        }else if(curIndex == 2){
            CurrentChapterNeedMedal = NewDate.Chapter3NeedMedal;
        }

        // Levels below 2 leave tipString unchanged. The message includes the medal count n for the
        // level's position in its chapter. A shorter message replaces it for levels 19–34 while
        // chapter 1 is locked, and for 35 and above while chapter 2 is locked.
        if (SelectedLevel >= 2)
        {
            int n = CurrentChapterNeedMedal[levelData.GetCurrentIndex(SelectedLevel)];
            string str = "关卡锁定!\r\n通过前一关卡\r\n并且"+ n + "颗奖章才能解锁该\r\n关卡!";
            if(levelData.ChapterUnlocked(1)==false && SelectedLevel >=19 && SelectedLevel<35)
            {
                str = "未通关上一章节";
            }
            else if(levelData.ChapterUnlocked(2) == false &&SelectedLevel >= 35)
            {
                str = "未通关上一章节";
            }
            tipString.text =str;

        }
    }
}
