/*
 * Opens the native exchange screen; on the 360 channel a user who is not logged in gets the 360
 * login instead.
 */
using UnityEngine;
using UnityEngine.UI;


public class ExchangeGift : MonoBehaviour
{
    public void OpenExchange()
    {
		if (nativeJNI.GetInstance().is360Channel) 
		{
			if (!nativeJNI.GetInstance().is360LoginIn) 
			{
				nativeJNI.GetInstance().Login360();	
			}
			else
			{
				nativeJNI.GetInstance().OpenExchange();
			}
		}
		else
		{
			nativeJNI.GetInstance().OpenExchange();
		}
    }
}
