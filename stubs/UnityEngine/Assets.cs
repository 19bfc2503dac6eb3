// Stand-in for the Unity engine: textures, sprites, audio, animator, renderers, materials, TextMesh, Camera, colliders.
using System;

namespace UnityEngine
{

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] px;
        public Texture2D(int width, int height) { Init(width, height); }
        void Init(int w, int h) { width = w; height = h; px = new Color[w * h]; for (int i = 0; i < px.Length; i++) px[i] = Color.white; }
        public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); return px[y * width + x]; }
        public Color[] GetPixels() => (Color[])px.Clone();
        public void SetPixels(Color[] colors) { if (colors.Length != px.Length) throw new ArgumentException("Array size must be at least width*height"); px = (Color[])colors.Clone(); }
        public void Apply() { }
        // The stand-in's own image form: width, height (int32 each), then RGBA bytes.
        public byte[] EncodeToPNG()
        {
            var b = new byte[8 + px.Length * 4];
            BitConverter.GetBytes(width).CopyTo(b, 0);
            BitConverter.GetBytes(height).CopyTo(b, 4);
            for (int i = 0; i < px.Length; i++)
            {
                b[8 + i * 4] = ToByte(px[i].r); b[9 + i * 4] = ToByte(px[i].g); b[10 + i * 4] = ToByte(px[i].b); b[11 + i * 4] = ToByte(px[i].a);
            }
            return b;
        }
        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            int w = BitConverter.ToInt32(data, 0), h = BitConverter.ToInt32(data, 4);
            if (w <= 0 || h <= 0 || data.Length != 8 + (long)w * h * 4) return false;
            Init(w, h);
            for (int i = 0; i < px.Length; i++) px[i] = new Color(data[8 + i * 4] / 255f, data[9 + i * 4] / 255f, data[10 + i * 4] / 255f, data[11 + i * 4] / 255f);
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, name = texture != null ? texture.name : "" };
    }



    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// Play does nothing here; no sound is played.
        /// </summary>
        public void Play() { }
    }

    public sealed class Animator : Behaviour
    {
        public string currentState { get; private set; }
        public float speed { get; set; } = 1;
        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = currentState };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Material : Object
    {
        public void SetFloat(string name, float value) { }
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// The first read makes a new empty Material, while Unity's renderer.material gives a copy
        /// of the shared material.
        /// </summary>
        public Material material { get => mat ??= new Material(); set => mat = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextMesh : Component
    {
        string txt = "";
        /// <summary>
        /// A changed text is also printed with the object's path, while Unity only renders it.
        /// </summary>
        public string text { get => txt; set { value ??= ""; if (value == txt) return; txt = value; Engine.Show(this, value); } }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.AllObjects()) if (g.name == "Main Camera" && !g.destroyed) return g.GetComponent<Camera>();
                return GameObject.Find("Main Camera").GetComponent<Camera>();
            }
        }
        public float orthographicSize { get; set; } = 5;
    }

    public class Collider2D : Behaviour { }

    public sealed class CircleCollider2D : Collider2D { }
}
