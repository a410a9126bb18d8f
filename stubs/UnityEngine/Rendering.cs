// Stand-in for the Unity engine: cameras, renderers, materials, textures, sprites and the Animator.
// Nothing is drawn; what would show is read off these objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane = 1000;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [System.NonSerialized] bool instanced;

        /// <summary>This renderer's own copies of its materials, made on first use, as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    instanced = true;
                    sharedMaterials = System.Array.ConvertAll(sharedMaterials, m => m == null ? null : m.Copy());
                }
                return sharedMaterials;
            }
        }
        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { instanced = true; sharedMaterials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        public Material(string name) { this.name = name; }
        internal Material Copy() { return new Material(name + " (Instance)") { textureScales = new Dictionary<string, Vector2>(textureScales) }; }
        public void SetTextureScale(string propertyName, Vector2 scale) { textureScales[propertyName] = scale; }
    }

    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>ReadPixels reads the screen, which nothing draws here, so it reads black.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // source, destX and destY are ignored, so the whole texture turns black.
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.black;
        }
        public void Apply() { }
        /// <summary>
        /// Out-of-range coordinates are always clamped here. Unity clamps or repeats them by the
        /// texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is ignored here. Unity's Sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public struct AnimatorStateInfo { }

    /// <summary>Keeps the values set on it and the state played; nothing animates.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public List<string> triggers = new List<string>();
        public Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public string state = "";

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
