// Engine stand-in: cameras, renderers, materials and the other drawing parts. Nothing is drawn: each
// keeps the values the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Shader : Object
    {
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
        Material[] materials = new Material[0];
        bool instanced;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool castShadows = true;
        public bool isVisible { get { throw new NotImplementedException(); } }
        public Bounds bounds { get { throw new NotImplementedException(); } }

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

        internal static void UpdateVisibility() { }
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
        static int level;
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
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
        public void Emit(int count) { throw new NotImplementedException(); }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { throw new NotImplementedException(); }
        public void Simulate(float deltaTime) { throw new NotImplementedException(); }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public void Play() { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    public struct CharacterInfo { public float width; }

    public class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { throw new NotImplementedException(); }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public TextAnchor anchor;
        public float characterSize = 1f;
        public Font font;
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
