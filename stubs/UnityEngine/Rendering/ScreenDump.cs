// Engine stand-in: what would be seen, as text, for the host's screen command. Nothing is drawn: it lists
// the active objects that show a text or have an enabled renderer.
using System.Text;

namespace UnityEngine
{
    public static class ScreenDump
    {
        /// <summary>One line per shown object, in hierarchy order: its path, then its text in quotes if it has one.</summary>
        public static string Text()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Engine.AllObjects())
            {
                if (root.transform.parentRef != null) continue;
                foreach (Transform t in root.transform.Descendants())
                {
                    GameObject go = t.gameObjectRef;
                    if (!go.activeInHierarchy) continue;
                    Renderer r = go.GetComponent<Renderer>();
                    TextMesh mesh = go.GetComponent<TextMesh>();
                    UI.Text ui = go.GetComponent<UI.Text>();
                    string text = ui != null && ui.enabled ? ui.text : mesh != null && (r == null || r.enabled) ? mesh.text : null;
                    if (text == null && (r == null || !r.enabled)) continue;
                    string path = go.name;
                    for (Transform p = t.parentRef; p != null; p = p.parentRef) path = p.gameObjectRef.name + "/" + path;
                    sb.Append(path);
                    if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
                    sb.Append('\n');
                }
            }
            return sb.ToString();
        }
    }
}
