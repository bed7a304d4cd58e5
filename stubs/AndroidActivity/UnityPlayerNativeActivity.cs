// Stand-in for the game's Android activity, the Java class nativeJNI reaches through AndroidJavaClass;
// the engine finds it by that class name. Values come from environment variables with plain defaults
// (ANDROID_UMENG_APPKEY, ANDROID_UMENG_CHANNEL, ANDROID_VERSION, ANDROID_OPERATION, ANDROID_PLATFORM_ID,
// ANDROID_MUSIC_STATUS). Answers go back as the Java side's UnitySendMessage sends them: to an object
// by name ("nativeJNI", "SKGameHelper"), on the next frame. The billing service always answers unpaid.
using System;
using UnityEngine;

namespace com.jalnetix.dabingtuji
{
    public class UnityPlayerNativeActivity
    {
        public static readonly UnityPlayerNativeActivity currentActivity = new UnityPlayerNativeActivity();
        const string Bridge = "nativeJNI";

        /// <summary>The billing service: the purchase is never paid, so payCallback gets "id:0".</summary>
        public void pay(int payID) { UnitySendMessage(Bridge, "payCallback", payID + ":0"); }
        public void moreGame() { Debug.Log("Android: more games page"); }
        public string getUMengAPPKey() { return Env("ANDROID_UMENG_APPKEY", "umeng-appkey"); }
        public string getUMengChannelID() { return Env("ANDROID_UMENG_CHANNEL", "channeldefault"); }
        public string getVersion() { return Env("ANDROID_VERSION", "1.0"); }
        public int getOperation() { return int.Parse(Env("ANDROID_OPERATION", "0")); }
        public int GetPlatformID() { return int.Parse(Env("ANDROID_PLATFORM_ID", "0")); }
        public int GetMusicStatus() { return int.Parse(Env("ANDROID_MUSIC_STATUS", "1")); }
        /// <summary>The exit dialog, confirmed: the game is told to quit.</summary>
        public void telecomGameExit() { UnitySendMessage(Bridge, "OnTeleQuitCallback", "exit"); }
        public void login360() { UnitySendMessage(Bridge, "Set360LoginIn", "login"); }
        public void qhStatCoinPay(int id) { Debug.Log("Android: qhStatCoinPay " + id); }
        public void qhStatPropPay(int id) { Debug.Log("Android: qhStatPropPay " + id); }
        /// <summary>Opens the gift code dialog; the code's reward comes through Gift.</summary>
        public void GiftStart() { Debug.Log("Android: gift code dialog open"); }

        /// <summary>The gift service accepted a code: its reward text ("S100,1_2" ...) goes to SKGameHelper.</summary>
        public static void Gift(string text) { UnitySendMessage("SKGameHelper", "onGiftCallback", text); }

        static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go == null) Debug.LogError("SendMessage: object " + objectName + " not found!");
                else go.SendMessage(methodName, message);
            });
        }

        static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }
}
