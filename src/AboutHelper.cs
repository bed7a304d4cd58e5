/*
 * Fills the about-screen TextMesh once at Start with fixed lines of text, the version string from
 * nativeJNI, and a closing notice.
 */
using UnityEngine;

public class AboutHelper : MonoBehaviour {

	public TextMesh aboutTips;
	string preTips = "名称：致命伤害\n类型：射击\n公司：示例网络科技有限公司\n客服：4000000000\n";
	string versionPre = "版本号：v";
	string decl = "\n免责声明：本游戏的版权归示例公司所有，游戏\n中的文字，图片等内容均为游戏版权所有者\n的个人态度和立场，发行公司对此不承担任何\n法律责任。";
	void Start () {
		aboutTips.text = preTips + versionPre + nativeJNI.GetInstance().GetVersion() + decl;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
