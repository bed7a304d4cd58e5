using UnityEngine;
using System.Collections;

public class MiniGoalsComplete : MonoBehaviour {
	public Renderer medalRenderer;
	public TextMesh rankTitleText;
	
	public SlideOnOff slideOnOff;
	
	public IEnumerator Show( int rank  ) {
		// Wait for one frame until RankManager is synced, so we can get the current rank
		yield return null;
		
		slideOnOff.SlideOn();
		
		// Set data for new rank
		rankTitleText.text = RankManager.GetRankName( rank );
		medalRenderer.material.SetTexture("_MainTex", RankManager.GetRankMedalTexture(rank));
	}
}
