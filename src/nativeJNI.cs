/*
 * Connects the game to its Android host activity. Each method finds the activity's current
 * instance through AndroidJavaClass and calls a Java method by name, for payments, store and
 * version queries, quitting, login, statistics and gift exchange. Awake keeps a single live
 * instance in a static field, and that instance survives scene loads. Some calls are two-way: pay
 * and payex store a delegate that payCallback later runs with the result, and QuitGame asks the
 * host for an exit that OnTeleQuitCallback carries out. payCallback, OnTeleQuitCallback and
 * Set360LoginIn each take one string and are the receiving side of these exchanges.
 */
using UnityEngine;
using System;

public class nativeJNI : MonoBehaviour {
    /// <summary>
    /// Set by the most recent Awake. It is null until one has run, so GetInstance must not be used
    /// earlier.
    /// </summary>
    static private nativeJNI singleInstance = null;
    
    /// <summary>
    /// Starts true, which makes QuitGame send every exit through the host's telecomGameExit unless
    /// it is cleared.
    /// </summary>
    [HideInInspector]
    public bool is360Channel = true;
    
    /// <summary>
    /// Set by Set360LoginIn; nothing in this class clears it.
    /// </summary>
    [HideInInspector]
    public bool is360LoginIn;
    
    /// <summary>
    /// At most one of callback and callbackex is non-null. pay sets the first and clears the
    /// second, payex does the reverse, and payCallback clears whichever one it ran. A second
    /// purchase started before the first reports back therefore replaces the earlier delegate.
    /// </summary>
    System.Action<int> callback = null;
    System.Action<int, int> callbackex = null;
    /// <summary>
    /// Passed to callbackex together with the result, then reset to 0.
    /// </summary>
    int extraCoinBonus;

    public static nativeJNI GetInstance()
    {
        return singleInstance;

    }
    /// <summary>
    /// A later instance overwrites the static reference, and DontDestroyOnLoad keeps this object
    /// across scene changes.
    /// </summary>
    void Awake()
    {
        singleInstance = this;
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

    //支付
    public void payex(int payID, System.Action<int, int> cb, int extraBonus)
    {
        // The Java call only starts the purchase. The result arrives later through payCallback,
        // which hands extraBonus to cb along with it.
        print("nativeJNI:pay->start:" + payID);
        callback = null;
        callbackex = cb;
        
        extraCoinBonus = extraBonus;
        
        
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("pay", payID);

        print("nativeJNI:pay->end.");
    }

    public void pay(int payID, System.Action<int> cb)
    {
        // Same as payex, but with a one-argument delegate and no bonus.
        print("nativeJNI:pay->start:" + payID);
        callback = cb;
        callbackex = null;
        
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("pay", payID);

        print("nativeJNI:pay->end.");
    }

    //更多游戏
    public void moreGame()
    {
        print("nativeJNI:moreGame->start.");
        
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("moreGame");

        print("nativeJNI:moreGame->end.");
    }

    //获取友盟
    public string GetUmentAppKey()
    {
        print("nativeJNI:GetUmentAppKey->start.");

        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        string strAppKey = jo.Call<string> ("getUMengAPPKey");

        print("nativeJNI:GetUmentAppKey->end:"+ strAppKey);
        return strAppKey;
    }

    //获取版本
    public string GetVersion()
    {
        print("nativeJNI:GetVersion->start.");
        
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        string strVersion = jo.Call<string> ("getVersion");

        print("nativeJNI:GetVersion->end:"+ strVersion);
        return strVersion;
    }

    //get 友盟频道ID
    public string GetUmentChannelId()
    {
        print("nativeJNI:GetUmentChannelId->start.");

        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        string strChannelId = jo.Call<string> ("getUMengChannelID");

        print("nativeJNI:GetUmentChannelId->end:"+ strChannelId);
        return strChannelId;
    }

    //pay callback.
    public void payCallback(string data)
    {
        print("nativeJNI:payCallback" );

        // Expects data in the form "id:result"; for example, "3:1" gives result 1, which goes to
        // the pending delegate, with callback taking precedence. A missing colon throws
        // IndexOutOfRangeException and a non-numeric part throws FormatException, both before any
        // delegate runs. With no delegate pending, nothing happens.
        string[] strs = data.Split(':');
        int id = int.Parse(strs[0]);
        int result = int.Parse(strs[1]);
        
        if (callback != null)
        {
            callback(result);
            // Cleared after the call, so a repeated report cannot run the same delegate twice.
            callback = null;
        }else if (callbackex != null)
        {
           callbackex(result, extraCoinBonus);
           callbackex = null;
           extraCoinBonus = 0;
        }
    }

    //return operation index
    public int getOperation()
    {
        print("nativeJNI:getOperation->start.");

        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        int operationIndex = jo.Call<int> ("getOperation");

        print("nativeJNI:getOperation->end:"+ operationIndex);
        return operationIndex;
     }

    public int getPlatform()
    {
        print("nativeJNI:getPlatform->start.");

        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        int platformIndex = jo.Call<int> ("GetPlatformID");

        print("nativeJNI:getPlatform->end:"+ platformIndex);
        return platformIndex;
    }
    //设置音量情况是否开启
     public bool isMuteSound()
     {
        print("nativeJNI:isMuteSound->start.");

        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        int isMuteInt = jo.Call<int>("GetMusicStatus");
        
        print("nativeJNI:isMuteSound->end:"+ isMuteInt);
        
        // Only a status of 1 counts as not muted; 0 or any other value makes this return true.
        if(isMuteInt == 1)
        {
           return false;
        }
        
        return true;
     }

    public void SetPlatform(int nPlatformId)
    {
     }
     
     //退出游戏
     public void QuitGame()
     {
        
        int nPlatformId = getPlatform();
        // Platforms 2 and 3, or is360Channel being true, hand the exit to the host and do not quit
        // here. In that case the app ends only when OnTeleQuitCallback is called. Every other case
        // quits at once.
        if(nPlatformId == 2 || nPlatformId == 3 || is360Channel)
        {
        	Debug.Log("UnityQuit1");
        	AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
	        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
	        jo.Call("telecomGameExit");
	        print("nativeJNI:QuitGame->end:");
        }
        else
        {
        	Debug.Log("UnityQuit2");
	        Application.Quit();
        }
     }

    public void OnTeleQuitCallback(string strMsg)
    {
        print("nativeJNI::OnTeleQuitCallback" );
        // Ignores strMsg and quits, finishing the exit that QuitGame started through the host.
        Application.Quit();
    }

    public void Login360()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("login360");
    }
    public void Set360LoginIn(string str)
    {
        // The string is ignored; any call marks the player as logged in.
        is360LoginIn = true;
    }

    public void QhStatCoinPay(int id)
    {
        // Passes the id to the host's statistics call without checking it, and QhStatPropPay does
        // the same for props.
        Debug.Log("QhStatCoinPayuNITY");
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("qhStatCoinPay", id);
    }
    public void QhStatPropPay(int id)
    {
        Debug.Log("QhStatPropPayuNITY");
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("qhStatPropPay", id);
    }

    //打开礼品兑换
    public void OpenExchange()
    {
        Debug.Log("OpenExchange");
        AndroidJavaClass jc = new AndroidJavaClass("com.jalnetix.dabingtuji.UnityPlayerNativeActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("GiftStart");
    }

    public void DealTryWeapon(string str)
    {
        Debug.Log("DealTryWeapon");
        // Does nothing unless a weapon trial is running. During a trial it equips
        // HudHandling.curWeapon if that weapon is not already equipped, then clears both the
        // weapon and bIsTrying. The string argument is ignored.
        if(HudHandling.bIsTrying)
        {
            
            if(HudHandling.curWeapon)
            {
                if (!HudHandling.curWeapon.IsEquipped())
					{
						HudHandling.curWeapon.Equip(true);
					}
					HudHandling.curWeapon = null;
            }
            
            HudHandling.bIsTrying = false;
        }
    }
}
