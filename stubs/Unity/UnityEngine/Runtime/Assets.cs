// Stand-in for Unity (UnityEngine): asset types Texture, Texture2D, RenderTexture, Sprite, Material, Shader, Font,
// TextAsset, AudioClip, RuntimeAnimatorController, Mesh. Blank placeholders: nothing is drawn or heard. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width = 100, m_Height = 100;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Empty body: no pixel data is kept, unlike Unity, where Apply uploads changed pixels to
        /// the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Empty body, unlike Unity, which copies pixels from the active render target into this
        /// texture, so the texture stays blank here.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        // A blank (black) PNG of this texture's size.
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width), h = Math.Max(1, height);
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream(); BE(ihdr, (uint)w); BE(ihdr, (uint)h); ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(ms, "IHDR", ihdr.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true)) { byte[] row = new byte[1 + w * 3]; for (int y = 0; y < h; y++) z.Write(row); }
            Chunk(ms, "IDAT", raw.ToArray()); Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = Encoding.ASCII.GetBytes(type); BE(s, (uint)data.Length); s.Write(t); s.Write(data);
            uint c = 0xFFFFFFFF;
            foreach (byte[] part in new[] { t, data }) foreach (byte b in part) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            BE(s, c ^ 0xFFFFFFFF);
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Rect m_Rect = new Rect(0, 0, 100, 100);
        [SerializeField] Texture2D m_Texture;
        internal Sprite() { }
        /// <summary>
        /// The pivot argument is ignored, unlike Unity, which stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { m_Texture = texture, m_Rect = rect, name = "" };
        public Rect rect => m_Rect;
        public Texture2D texture => m_Texture ??= new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal Shader() { }
        /// <summary>
        /// An unknown name creates and caches a new shader instead of returning null as Unity does,
        /// so callers' null checks never fire here, and a null name is cached under the empty key.
        /// </summary>
        public static Shader Find(string name) { lock (s_Shaders) { if (!s_Shaders.TryGetValue(name ?? "", out var s)) s_Shaders[name ?? ""] = s = new Shader { name = name }; return s; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { name = source.name; shader = source.shader; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public void SetColor(string name, Color value) => m_Props[name] = value;
    }

    public sealed class Font : Object
    {
        internal Font() { }
    }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";
        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        internal AudioClip() { }
        public float length => m_Length;
    }

    public class RuntimeAnimatorController : Object
    {
        protected internal RuntimeAnimatorController() { }
    }

    public sealed class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        public Mesh() { }
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
    }
}
