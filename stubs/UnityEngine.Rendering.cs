// Stand-in for the Unity engine (rendering: renderers, materials, shader globals, cameras, textures, lights, particles, animator, quality and VR settings): plain, it only holds state the game's scripts set and tests read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public int width, height, depth;
        public bool useMipMap;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Sprite : Object { }

    public class Shader : Object
    {
        static Dictionary<string, int> ids = new Dictionary<string, int>();
        static Dictionary<int, float> floats = new Dictionary<int, float>();
        static Dictionary<int, Color> colors = new Dictionary<int, Color>();
        static Dictionary<int, Vector3> vectors = new Dictionary<int, Vector3>();
        static HashSet<string> keywords = new HashSet<string>();

        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value) { floats[PropertyToID(name)] = value; }
        public static void SetGlobalColor(string name, Color value) { colors[PropertyToID(name)] = value; }
        public static void SetGlobalVector(string name, Vector3 value) { vectors[PropertyToID(name)] = value; }
        public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

        internal static void ResetGlobals()
        {
            floats.Clear();
            colors.Clear();
            vectors.Clear();
            keywords.Clear();
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public int renderQueue = -1;
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<int, Color>(source.colors);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
        }

        public Color GetColor(int nameID) { Color c; return colors.TryGetValue(nameID, out c) ? c : new Color(0, 0, 0, 0); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetTextureOffset(string name, Vector2 value) { textureOffsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; return textureOffsets.TryGetValue(name, out v) ? v : new Vector2(0, 0); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material((Shader)null) };   // a default material until one is set
        [NonSerialized] bool ownsMaterials;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; ownsMaterials = false; }
        }

        // A copy made for this renderer on first access.
        public Material material
        {
            get
            {
                OwnMaterials();
                return sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            }
        }

        public Material[] materials
        {
            get
            {
                OwnMaterials();
                return (Material[])sharedMaterials.Clone();
            }
        }

        void OwnMaterials()
        {
            if (ownsMaterials)
                return;
            for (int i = 0; i < sharedMaterials.Length; i++)
                if (sharedMaterials[i] != null)
                    sharedMaterials[i] = new Material(sharedMaterials[i]);
            ownsMaterials = true;
        }

        /// <summary>
        /// Only enabled and active are checked here. Unity reports whether any camera, the scene
        /// view included, currently renders the object.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        // A unit box scaled with the object.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public int cullingMask = -1;
        public Color backgroundColor;
        public DepthTextureMode depthTextureMode;
        public int renderCount;   // Render() counts here

        // The enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        /// <summary>
        /// Nothing is drawn; only the count goes up.
        /// </summary>
        public void Render() { renderCount++; }
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        [NonSerialized] int emitted;

        public bool isPlaying { get { return playing; } }

        /// <summary>
        /// isPlaying stays true until Stop is called. In Unity it turns false once a non-looping
        /// system has finished.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Emit(int count) { emitted += count; }
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        [NonSerialized] Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] Dictionary<int, float> floats = new Dictionary<int, float>();

        // Same name, same number.
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char ch in name)
                    hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        /// <summary>
        /// Any id is stored here. Unity sets only the parameters its animator controller declares
        /// and logs a warning for others.
        /// </summary>
        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int antiAliasing;

        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static float renderScale = 1f;
    }
}

namespace UnityEngine.Rendering
{
    // The scripts only import this namespace; this type keeps `using UnityEngine.Rendering;` valid.
    public enum ShadowCastingMode { Off, On }
}
