// The start: plays the engine's part. It loads build scene 0 from the scene folder, runs the player
// loop and reads typed commands, one a line, from standard input:
//   frames N | tap X Y [X2 Y2] | touch down|move|up X Y | key NAME [up] | axis NAME VALUE | type PATH TEXT
//   app pause|resume | load NAME|INDEX | screen | prefs | gift TEXT | quit
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static int Main(string[] args)
    {
        Settings.Parse(args);
        System.Reflection.Assembly.Load("Game");   // the game's scripts, which scene files name
        Engine.Boot();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            try { Run(w, line.Trim()); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line.Trim() + " (" + e.Message + ")");
            }
        }
        Application.Quit();
        return 0;
    }

    static void Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "frames": Engine.Frames(int.Parse(w[1])); break;
            case "tap":
                Vector2 p = new Vector2(F(w[1]), F(w[2]));
                Input.SetMousePosition(p); Input.SetMouseButton(0, true); Input.TouchDown(0, p);
                if (w.Length > 4) Input.TouchDown(1, new Vector2(F(w[3]), F(w[4])));   // a second finger in the same frame
                Engine.Frame();
                Input.SetMouseButton(0, false); Input.TouchUp(0);
                if (w.Length > 4) Input.TouchUp(1);
                Engine.Frame();
                break;
            case "touch":
                Vector2 point = new Vector2(F(w[2]), F(w[3]));
                Input.SetMousePosition(point);
                if (w[1] == "down") { Input.SetMouseButton(0, true); Input.TouchDown(0, point); }
                else if (w[1] == "move") Input.TouchMove(0, point);
                else { Input.SetMouseButton(0, false); Input.TouchUp(0); }
                Engine.Frame();
                break;
            case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), !(w.Length > 2 && w[2] == "up")); break;
            case "axis": Input.SetAxis(w[1], F(w[2])); break;
            case "type":
                UnityEngine.UI.Text field = GameObject.Find(w[1])?.GetComponent<UnityEngine.UI.Text>();
                if (field == null) throw new ArgumentException("no text at " + w[1]);
                field.text = string.Join(" ", w, 2, w.Length - 2);
                break;
            case "app" when w[1] == "pause" || w[1] == "resume": Engine.ApplicationPause(w[1] == "pause"); break;
            case "load":
                if (int.TryParse(w[1], out int index)) Application.LoadLevel(index); else Application.LoadLevel(w[1]);
                Engine.Frame();
                break;
            case "screen": Console.Write(ScreenDump.Text()); break;
            case "prefs": foreach (var kv in PlayerPrefs.All()) Console.WriteLine(kv.Key + " = " + kv.Value); break;
            case "gift": AndroidJava.UnityPlayerNativeActivity.Gift(line.Substring(5)); Engine.Frame(); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("? " + line); break;
        }
    }
}
