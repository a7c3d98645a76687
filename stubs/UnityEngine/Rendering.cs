// Stand-in for Unity's rendering, plainly: cameras, renderers, materials, textures, sprites, lights,
// text meshes, line renderers and particle systems keep their state; no picture is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 256;
        public virtual int height { get; set; } = 256;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The texture format and mipChain arguments are ignored here; Unity creates the texture in
        /// that format, with or without mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Both bodies are empty, so no pixels are ever copied. In Unity, ReadPixels copies pixels
        /// from the active render target, and Apply uploads them to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public enum TextureFormat { RGB24, ARGB32, RGBA32 }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Shader : Object { }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only color, mainTexture, shader and name are copied, so textures set by other names are
        /// lost. Unity's copy constructor copies every property.
        /// </summary>
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
        public void SetTexture(string name, Texture value) { textures[name] = value; if (name == "_MainTex") mainTexture = value; }
        public Texture GetTexture(string name) => name == "_MainTex" ? mainTexture : textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool instanced;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] internal bool visible;

        /// <summary>The renderer's own copy of its material, made on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); instanced = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { if (sharedMaterials.Length == 0 && sharedMaterial != null) sharedMaterials = new[] { material }; return sharedMaterials; }
            set { sharedMaterials = value; if (value.Length > 0) sharedMaterial = value[0]; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public Vector3[] points = new Vector3[0];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float farClipPlane = 1000;
        public bool orthographic;
        public float orthographicSize = 5;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public float[] layerCullDistances = new float[32];

        public static Camera main => EngineHost.FindObjects(typeof(Camera)).Cast<Camera>()
            .FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera"));

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>Projects a world point to pixels (x right, y up from the bottom-left) and the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else
            {
                float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * Math.Max(Math.Abs(l.z), 1e-4f);
                hy = t; hx = t * aspect;
            }
            return new Vector3((l.x / hx + 1) / 2 * pixelWidth, (l.y / hy + 1) / 2 * pixelHeight, l.z);
        }

        /// <summary>No picture is drawn.</summary>
        public void Render() { }
    }

    public class Font : Object { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>Sends OnBecameVisible / OnBecameInvisible as renderers come into or leave the view of an enabled camera whose culling mask holds their layer.</summary>
    internal static class Rendering
    {
        static readonly HashSet<Renderer> shown = new HashSet<Renderer>();

        internal static void UpdateVisibility()
        {
            foreach (var r in shown.Where(r => r == null || !r.gameObject.activeInHierarchy).ToList())
            {
                shown.Remove(r);
                r.visible = false;
            }
            var cams = EngineHost.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.isActiveAndEnabled).ToList();
            foreach (Renderer r in EngineHost.FindObjects(typeof(Renderer)).Cast<Renderer>().ToList())
            {
                // Visibility here depends only on the renderer being enabled and a camera's
                // culling mask holding its layer, wherever the renderer sits. Unity also culls by
                // each camera's view frustum.
                bool vis = r.enabled && cams.Any(c => (c.cullingMask & (1 << r.gameObject.layer)) != 0);
                if (vis == r.visible) continue;
                r.visible = vis;
                if (vis) shown.Add(r); else shown.Remove(r);
                foreach (var mb in r.gameObject.GetComponents<MonoBehaviour>())
                    Messages.Invoke(mb, vis ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }
}
