// Stand-in for the game's HTTP server on 127.0.0.1: answers the methods the game posts (getSvrTime,
// createUserName, updateUserData, getRanking) from what it was sent, kept in memory, in the JSON
// shapes the game's callers read. Start: dotnet run --project stubs/GameServer -- --port 8057
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
    class User { public int uid; public string name; public int kills, score; public Dictionary<int, int[]> weeks = new Dictionary<int, int[]>(); }

    readonly List<User> users = new List<User>();
    HttpListener listener;
    public int Port { get; private set; }

    /// <summary>Listens on 127.0.0.1 at the port (a free one when 0).</summary>
    public void Start(int port)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Port = port;
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop() { listener.Close(); }

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in new StreamReader(c.Request.InputStream).ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            byte[] answer = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Answer(form)));
            c.Response.ContentType = "application/json; charset=utf-8";
            c.Response.OutputStream.Write(answer, 0, answer.Length);
            c.Response.Close();
        }
    }

    object Answer(Dictionary<string, string> form)
    {
        string Field(string key) { return form.TryGetValue(key, out string v) ? v : ""; }
        User user = users.Find(u => u.uid.ToString() == Field("uid"));
        switch (Field("method"))
        {
            case "getSvrTime": return new { svrtime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            case "createUserName":
                string name = Field("name");
                if (users.Exists(u => u.name == name))
                {
                    if (Field("getName") != "1") return Msg(new { type = "nameused" });
                    string taken = name;
                    for (int n = 1; users.Exists(u => u.name == name); n++) name = taken + n;
                }
                users.Add(user = new User { uid = users.Count + 1, name = name });
                return Msg(new { type = "success", name, user.uid });
            case "updateUserData":
                if (user == null) break;
                int.TryParse(Field("addKillNum"), out int kills);
                int.TryParse(Field("addScoreNum"), out int score);
                user.kills += kills;
                user.score += score;
                int[] week = Week(user, 0);
                week[0] += kills;
                week[1] += score;
                return Msg(new { type = "success" });
            case "getRanking":
                Func<User, int> num;
                switch (Field("listtype"))
                {
                    case "playerkill": num = u => u.kills; break;
                    case "playerscore": num = u => u.score; break;
                    case "weekkill": num = u => Week(u, 0)[0]; break;
                    case "weekscore": num = u => Week(u, 0)[1]; break;
                    case "lastweekkill": num = u => Week(u, -1)[0]; break;
                    case "lastweekscore": num = u => Week(u, -1)[1]; break;
                    default: num = null; break;
                }
                if (num == null) break;
                List<User> order = users.OrderByDescending(num).ToList();
                return Msg(new
                {
                    type = "success",
                    list = order.Take(50).Select((u, i) => new { idx = i + 1, num = num(u), u.name }),
                    selfdata = new { idx = order.IndexOf(user) + 1, num = user == null ? 0 : num(user) }
                });
        }
        return Msg(new { type = "fail", selfdata = new { idx = 0, num = 0 } });
    }

    static object Msg(object body) { return new { msg = body }; }

    /// <summary>The user's kills and score of this week (0) or an earlier one (-1), weeks starting on Monday.</summary>
    static int[] Week(User u, int offset)
    {
        int key = (int)((DateTime.Now.Date - new DateTime(1970, 1, 5)).TotalDays / 7) + offset;
        if (!u.weeks.TryGetValue(key, out int[] w)) u.weeks[key] = w = new int[2];
        return w;
    }
}

static class Program
{
    static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--port");
        GameServer server = new GameServer();
        server.Start(i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : 8057);
        Console.WriteLine("Game server listening on http://127.0.0.1:" + server.Port + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}
