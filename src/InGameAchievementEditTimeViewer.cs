/*
 * Marked to run in the editor; holds inspector references and an empty Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InGameAchievementEditTimeViewer : MonoBehaviour
{
	public InGameAchievementMenuItem menuItem;
	public InGameAchievement achievement;
	public bool updateWithSelected = true;

	public void Update()
	{
		
	}

}
