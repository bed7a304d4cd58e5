/*
 * Writes the stored high score for one chapter and mode into a text mesh. It refreshes on enable,
 * on start and on every level-data load event.
 */
using UnityEngine;

public class ChapterHighscoreDisplay : MonoBehaviour 
{
	public TextMesh scoreDisplay;
	public GameModes modeType ;
	public int chapterIndex;
	PersistantLevelDataManager levelData;

	void Awake()
	{
		PersistantLevelDataManager.onLevelDataLoaded += OnLevelDataLoaded;
	}

	void OnDestroy()
	{
		PersistantLevelDataManager.onLevelDataLoaded -= OnLevelDataLoaded;
	}

	// Use this for initialization
	void Start () {
		levelData = PersistantLevelDataManager.GetInstance();
		RefreshHighscore();
	}

	void OnLevelDataLoaded()
	{
		RefreshHighscore();
	}

	void OnEnable()
	{
		RefreshHighscore();
	}

	void RefreshHighscore()
	{
		
		// levelData is only assigned in Start, so the OnEnable call that runs before Start returns
		// here without drawing.
		if (levelData == null)
			return;

		DisplayHighscore(levelData.GetChapterScoreChapterIndex(chapterIndex,modeType));
	}

	void DisplayHighscore(int score)
	{
		scoreDisplay.text = "最高分: " + score;
	}
}
