// Umeng stand-in: the analytics and online-config SDK. Every call the game reports is logged and
// kept in Analytics.Events; online config values come from the JSON object in the file named by
// UMENG_CONFIG (read at start and on UpdateOnlineConfig) or are set in code; a missing key is "".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();
        public static readonly Dictionary<string, string> OnlineConfig = new Dictionary<string, string>();
        public static string ConfigFile = Environment.GetEnvironmentVariable("UMENG_CONFIG");

        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        static Analytics() { UpdateOnlineConfig(); }

        internal static void Record(string text)
        {
            Events.Add(text);
            Debug.Log("Umeng: " + text);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Record("start " + appKey + " " + channelId);
        }

        /// <summary>The SDK's own diagnostic output; the stand-in has none.</summary>
        public static void SetLogEnabled(bool value) { }

        public static void UpdateOnlineConfig()
        {
            // With UMENG_CONFIG unset or naming no file, nothing is read and the keys already held
            // stay as they were, so values set in code survive; the Umeng SDK instead asks its
            // online service for the parameters.
            if (string.IsNullOrEmpty(ConfigFile) || !File.Exists(ConfigFile)) return;
            foreach (KeyValuePair<string, string> pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(ConfigFile)))
                OnlineConfig[pair.Key] = pair.Value;
        }

        public static string GetConfigParamForKey(string key)
        {
            string value;
            return OnlineConfig.TryGetValue(key, out value) ? value : "";
        }

        public static void Event(string eventId) { Record("event " + eventId); }
        public static void onResume(string appKey, string channelId) { Record("resume " + appKey + " " + channelId); }
        public static void onPause() { Record("pause"); }
        public static void onKillProcess() { Record("kill process"); }
    }

    public static class GA
    {
        public enum PaySource { Source10 = 10 }

        public static void StartLevel(string level) { Analytics.Record("start level " + level); }
        public static void FinishLevel(string level) { Analytics.Record("finish level " + level); }
        public static void FailLevel(string level) { Analytics.Record("fail level " + level); }
        public static void Pay(double cash, PaySource source, string item, int amount, double price) { Analytics.Record("pay " + cash + " " + source + " " + item + " " + amount + " " + price); }
        public static void Buy(string item, int amount, double price) { Analytics.Record("buy " + item + " " + amount + " " + price); }
        public static void Use(string item, int amount, double price) { Analytics.Record("use " + item + " " + amount + " " + price); }
    }
}
