/*
 * Shows Libao on enable only when preference package1time is 0 and Umeng parameter package1 isn't
 * "no". Platform 3 always hides it, and this is rechecked each frame.
 */
using UnityEngine;

public class DisableLibao1 : MonoBehaviour {
	public GameObject Libao;
	void OnEnable()
	{
		if( PlayerPrefs.GetInt ("package1time", 0) == 0 && Umeng.Analytics.GetConfigParamForKey("package1") != "no"){
			Libao.SetActive(true);
		}else{
			Libao.SetActive(false);
		}
		if (nativeJNI.GetInstance().getPlatform()==3){
			Libao.SetActive(false);
		}
	}
	void Update()
	{
		if(nativeJNI.GetInstance().getPlatform()==3){
			if(Libao.active){
				Libao.SetActive(false);
			}
		}
	}
}
