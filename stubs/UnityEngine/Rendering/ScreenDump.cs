// Engine stand-in: what would be seen and heard, as text, for the host's screen command. Nothing is drawn:
// it lists the active objects that show a text or have an enabled renderer (when the scene has an enabled
// camera, only those on a layer an enabled camera's culling mask holds), the playing audio sources and the
// enabled listeners.
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public static class ScreenDump
    {
        /// <summary>One line per shown object, in hierarchy order: its path, then its text in quotes if it has one; a
        /// line per playing source (clip, volume, loop) and per enabled listener (the listener's volume and pause).</summary>
        public static string Text()
        {
            StringBuilder sb = new StringBuilder();
            int culling = 0;
            bool cameras = false;
            foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                if (c.enabledFlag) { cameras = true; culling |= c.cullingMask; }
            foreach (GameObject root in Engine.AllObjects())
            {
                if (root.transform.parentRef != null) continue;
                foreach (Transform t in root.transform.Descendants())
                {
                    GameObject go = t.gameObjectRef;
                    if (!go.activeInHierarchy) continue;
                    string path = go.name;
                    for (Transform p = t.parentRef; p != null; p = p.parentRef) path = p.gameObjectRef.name + "/" + path;
                    foreach (AudioSource s in go.GetComponents<AudioSource>())
                        if (s.heard != null)
                            sb.Append(path).Append(" plays \"").Append(s.heard.name).Append("\" volume ")
                              .Append(s.volume.ToString("0.##", CultureInfo.InvariantCulture)).Append(s.loop ? " loop\n" : "\n");
                    foreach (AudioListener l in go.GetComponents<AudioListener>())
                        if (l.enabledFlag)
                            sb.Append(path).Append(" listens volume ").Append(AudioListener.volume.ToString("0.##", CultureInfo.InvariantCulture))
                              .Append(AudioListener.pause ? " paused\n" : "\n");
                    Renderer r = go.GetComponent<Renderer>();
                    TextMesh mesh = go.GetComponent<TextMesh>();
                    UI.Text ui = go.GetComponent<UI.Text>();
                    string text = ui != null && ui.enabled ? ui.text : mesh != null && (r == null || r.enabled) ? mesh.text : null;
                    if (text == null && (r == null || !r.enabled) || cameras && (culling & 1 << go.layer) == 0) continue;
                    sb.Append(path);
                    if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
                    sb.Append('\n');
                }
            }
            return sb.ToString();
        }
    }
}
