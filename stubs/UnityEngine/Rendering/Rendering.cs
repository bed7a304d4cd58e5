// Engine stand-in: cameras, renderers, materials and the other drawing parts. Nothing is drawn: each
// keeps the values the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader carrying that name, one per call, while Unity returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = ""; }
        internal Material() { }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        /// <summary>
        /// True only for a property already set on this material; Unity checks the shader's
        /// declared properties instead.
        /// </summary>
        public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
        public Texture GetTexture(string propertyName) { return properties.TryGetValue(propertyName, out object v) ? v as Texture : null; }
        public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
        public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_Offset"] = offset; }
        internal object Get(string propertyName) { return properties.TryGetValue(propertyName, out object v) ? v : null; }

        internal override Object CloneAsset()
        {
            Material copy = new Material { shader = shader, renderQueue = renderQueue, name = name + " (Instance)" };
            foreach (var p in properties) copy.properties[p.Key] = p.Value;
            return copy;
        }
    }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        internal bool enabledFlag = true;
        [SerializeField] Material[] materials = new Material[0];
        [SerializeField] Vector3 size = Vector3.one;   // the mesh's extent in local units, when the scene gives one
        bool instanced, visible;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool castShadows = true;
        public bool isVisible { get { return visible; } }

        /// <summary>The box at the object's position, scaled by its world scale; a text's box is its text.</summary>
        public Bounds bounds
        {
            get
            {
                TextMesh text = GetComponent<TextMesh>();
                // Rotation is ignored: the box is size scaled by lossyScale around the position,
                // while Unity's renderer bounds enclose the rotated mesh in world space.
                return text != null ? text.Area() : new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }

        public Material sharedMaterial
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; instanced = false; }
        }

        public Material[] sharedMaterials { get { return (Material[])materials.Clone(); } set { materials = value ?? new Material[0]; instanced = false; } }

        /// <summary>As Unity, reading material makes this renderer's own copy of its first material.</summary>
        public Material material
        {
            get
            {
                if (materials.Length == 0 || materials[0] == null) return null;
                if (!instanced) { materials[0] = (Material)materials[0].CloneAsset(); instanced = true; }
                return materials[0];
            }
            set { sharedMaterial = value; instanced = true; }
        }

        /// <summary>Sends OnBecameVisible/OnBecameInvisible as an enabled renderer of an active object enters
        /// or leaves every enabled camera's view (its bounds' centre inside the viewport, in front).</summary>
        internal static void UpdateVisibility()
        {
            List<Camera> cameras = new List<Camera>();
            foreach (Camera c in FindObjectsOfType(typeof(Camera))) if (c.enabled) cameras.Add(c);
            foreach (GameObject go in Engine.AllObjects())
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Renderer r) || r.destroyed) continue;
                    bool now = go.activeInHierarchy && r.enabledFlag && cameras.Exists(r.SeenBy);
                    if (now == r.visible) continue;
                    r.visible = now;
                    go.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                }
        }

        bool SeenBy(Camera camera)
        {
            if ((camera.cullingMask & 1 << gameObjectRef.layer) == 0) return false;
            Vector3 p = camera.WorldToViewportPoint(bounds.center);
            // Only z > 0 is tested, so a centre closer than nearClipPlane or past farClipPlane
            // still counts as seen, where Unity's frustum culling would not.
            return p.x >= 0f && p.x <= 1f && p.y >= 0f && p.y <= 1f && p.z > 0f;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];
        internal Color startColor = Color.white, endColor = Color.white;
        internal float startWidth = 1f, endWidth = 1f;
        public bool useWorldSpace = true;
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class TrailRenderer : Renderer { public float time = 5f; }

    public class Light : Behaviour { public int cullingMask = -1; }

    public class LensFlare : Behaviour { public Color color = Color.white; }

    public static class RenderSettings
    {
        public static Color ambientLight, fogColor;
        public static float fogStartDistance, fogEndDistance = 300f;
    }

    public static class QualitySettings
    {
        /// <summary>The project's quality levels, lowest first (Unity's default list); the host may set its own.</summary>
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        /// <summary>The level chosen is kept in PlayerPrefs, as the player does, so it holds over a restart.</summary>
        public static int GetQualityLevel() { return Mathf.Clamp(PlayerPrefs.GetInt("UnityGraphicsQuality", 3), 0, names.Length - 1); }
        /// <summary>
        /// applyExpensiveChanges is ignored and only the stored index changes; antiAliasing and
        /// vSyncCount keep their values, whereas Unity applies the new level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { PlayerPrefs.SetInt("UnityGraphicsQuality", Mathf.Clamp(index, 0, names.Length - 1)); }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
        public Vector3 localVelocity, rndVelocity;
        internal readonly List<float> particles = new List<float>();   // the energy each live particle has left
        float owed;

        /// <summary>
        /// Each particle gets the mean of minEnergy and maxEnergy, where Unity picks a random
        /// energy between them; Simulate also emits at the mean rate.
        /// </summary>
        public void Emit(int count) { for (int i = 0; i < count; i++) particles.Add((minEnergy + maxEnergy) * 0.5f); }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { particles.Add(energy); }

        /// <summary>Ages the particles, drops the spent ones and, while emitting, adds the average emission rate's worth.</summary>
        public void Simulate(float deltaTime)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
                if ((particles[i] -= deltaTime) <= 0f) particles.RemoveAt(i);
            if (!emit) return;
            owed += deltaTime * (minEmission + maxEmission) * 0.5f;
            Emit((int)owed);
            owed -= (int)owed;
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public struct CharacterInfo { public float width; }

    /// <summary>A font as a plain monospace one: every character advances by characterWidth (scene files may set it).</summary>
    public class Font : Object
    {
        internal const float DefaultWidth = 10f;
        public float characterWidth = DefaultWidth;

        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            // Always true with the same width, where Unity returns false for a character not yet
            // in the font's texture.
            info = new CharacterInfo { width = characterWidth };
            return true;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public TextAnchor anchor;
        public float characterSize = 1f;
        public Font font;

        /// <summary>The text's box: its longest line by its lines, each character a font cell scaled as the
        /// engine scales text (a tenth of the advance times characterSize and the world scale), placed by its anchor.</summary>
        internal Bounds Area()
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            float cell = (font != null ? font.characterWidth : Font.DefaultWidth) * characterSize * 0.1f;
            Vector3 s = Vector3.Scale(new Vector3(longest * cell, lines.Length * cell, 0f), transform.lossyScale);
            int a = (int)anchor;
            return new Bounds(transform.position + new Vector3((1 - a % 3) * s.x * 0.5f, (a / 3 - 1) * s.y * 0.5f, 0f), s);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
