/*
 * Logs markers showing coroutine order: Start prints 111111 and 222222 immediately, and OuterCoroutine
 * prints 333333 after one second.
 */
using UnityEngine;
using System.Collections;
public class CoroutineOrderLog : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Debug.LogError("111111");
		StartCoroutine(OuterCoroutine());
		
		Debug.LogError("222222");
	}
	
	IEnumerator OuterCoroutine()
	{
		yield return new WaitForSeconds(1f);
		
		Debug.LogError("333333");
		
		// Waiting on InnerCoroutine holds back 55555 until after 44444, two seconds in.
		yield return StartCoroutine(InnerCoroutine());
		
		Debug.LogError("55555");
	}
	
	IEnumerator InnerCoroutine()
	{
		yield return new WaitForSeconds(1f);
		
		Debug.LogError("44444");
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
