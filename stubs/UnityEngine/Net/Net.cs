// Engine stand-in: WWW and WWWForm make real HTTP requests on a background task; only the hosts named
// in Settings.HostMap are reached, at the address the map gives them, and any other request fails.
// AndroidJavaClass/AndroidJavaObject hand calls to the Java side's stand-in: the C# type in namespace
// AndroidJava named as the Java class (its package left aside), found among the loaded assemblies or
// the dlls beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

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
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        readonly Task task;
        byte[] data = new byte[0];
        string fault;

        /// <summary>Posts the form's fields urlencoded (a GET when there is no form).</summary>
        public WWW(string url, WWWForm form)
        {
            Uri target = Map(new Uri(url));
            if (target == null) { fault = "Cannot resolve destination host"; task = Task.CompletedTask; return; }
            HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
            task = Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) fault = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { fault = e.Message; }
        }

        /// <summary>The url with its host replaced by the address Settings.HostMap gives it; null when the host is not mapped.</summary>
        static Uri Map(Uri uri)
        {
            foreach (string entry in (Settings.HostMap ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=');
                if (pair.Length != 2 || !string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                string[] to = pair[1].Trim().Split(':');
                UriBuilder b = new UriBuilder(uri) { Host = to[0] };
                if (to.Length > 1) b.Port = int.Parse(to[1]);
                return b.Uri;
            }
            return null;
        }

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>Waits for the answer, at most ten seconds, so that a coroutine resumes on the same frame on every machine.</summary>
        internal bool Wait() { return task.Wait(10000); }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public string error { get { return fault; } }
        public void Dispose() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal Type type;
        internal object instance;

        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        object Invoke(string name, object[] args)
        {
            MethodInfo m = Array.Find(type.GetMethods(), x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: no method with name='" + name + "' in class " + type.FullName);
            return m.Invoke(m.IsStatic ? null : instance, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f == null) throw new Exception("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + type.FullName);
            object v = f.GetValue(null);
            if (v != null && typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) v = new AndroidJavaObject { type = v.GetType(), instance = v };
            return (T)v;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            type = Find(className);
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        static Type Find(string name)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType("AndroidJava." + name.Substring(name.LastIndexOf('.') + 1));
                    if (t != null) return t;
                }
                if (pass == 0)
                    foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                        try { Assembly.LoadFrom(dll); } catch (Exception) { }
            }
            return null;
        }
    }
}
