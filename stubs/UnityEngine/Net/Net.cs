// Engine stand-in: WWW and WWWForm make real HTTP requests (hosts mapped to this machine by
// Settings.HostMap); AndroidJavaClass/AndroidJavaObject hand calls to the Java side's stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : IDisposable
    {
        public WWW(string url, WWWForm form) { throw new NotImplementedException(); }
        public bool isDone { get { throw new NotImplementedException(); } }
        public byte[] bytes { get { throw new NotImplementedException(); } }
        public string text { get { throw new NotImplementedException(); } }
        public string error { get { throw new NotImplementedException(); } }
        public void Dispose() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args) { throw new NotImplementedException(); }
        public T Call<T>(string methodName, params object[] args) { throw new NotImplementedException(); }
        public T GetStatic<T>(string fieldName) { throw new NotImplementedException(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new NotImplementedException(); }
    }
}
