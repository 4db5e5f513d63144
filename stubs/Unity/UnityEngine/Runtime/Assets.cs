// Stand-in for Unity (UnityEngine): asset types Texture, Texture2D, RenderTexture, Sprite, Material, Shader, Font,
// TextAsset, AudioClip, RuntimeAnimatorController, Mesh. Blank placeholders: nothing is drawn or heard. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC2_RGBA8 = 47, ASTC_6x6 = 49 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width = 100, m_Height = 100;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Clamp;
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public bool LoadImage(byte[] data)
        {
            // Reads the size from a PNG header; the pixels are not kept.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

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
        public bool Create() => true;
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Rect m_Rect = new Rect(0, 0, 100, 100);
        [SerializeField] Vector2 m_Pivot = new Vector2(50, 50);
        [SerializeField] float m_PixelsPerUnit = 100f;
        [SerializeField] Texture2D m_Texture;
        internal Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PixelsPerUnit = pixelsPerUnit, name = "" };
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 pivot => m_Pivot;
        public float pixelsPerUnit => m_PixelsPerUnit;
        public Vector4 border => Vector4.zero;
        public Texture2D texture => m_Texture ??= new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name };
        public Bounds bounds => new Bounds(new Vector3((m_Rect.width / 2f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height / 2f - m_Pivot.y) / m_PixelsPerUnit, 0), new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0.2f));
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        internal Shader() { }
        public static Shader Find(string name) { lock (s_Shaders) { if (!s_Shaders.TryGetValue(name ?? "", out var s)) s_Shaders[name ?? ""] = s = new Shader { name = name }; return s; } }
        public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1; return id; } }
        internal static string IdToName(int id) { lock (s_Ids) { foreach (var kv in s_Ids) if (kv.Value == id) return kv.Key; return "#" + id; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        T Get<T>(string n, T d) => m_Props.TryGetValue(n, out object v) && v is T t ? t : d;
        public bool HasProperty(string name) => true;
        public bool HasProperty(int id) => true;
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.IdToName(id), value);
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int id) => GetColor(Shader.IdToName(id));
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.IdToName(id), value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(Shader.IdToName(id));
        public void SetInt(string name, int value) => m_Props[name] = (float)value;
        public void SetInt(int id, int value) => SetInt(Shader.IdToName(id), value);
        public int GetInt(string name) => (int)Get(name, 0f);
        public int GetInt(int id) => GetInt(Shader.IdToName(id));
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(Shader.IdToName(id), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => GetTexture(Shader.IdToName(id));
        public void EnableKeyword(string keyword) => m_Props["keyword:" + keyword] = true;
        public void DisableKeyword(string keyword) => m_Props.Remove("keyword:" + keyword);
        public bool IsKeywordEnabled(string keyword) => m_Props.ContainsKey("keyword:" + keyword);
        public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.m_Props) m_Props[kv.Key] = kv.Value; }
    }

    public sealed class Font : Object
    {
        internal Font() { }
        public Font(string name) { this.name = name; }
        public bool dynamic => true;
        public int fontSize => 0;
    }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";
        [SerializeField] byte[] m_Bytes;
        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        internal static TextAsset FromBytes(byte[] bytes) => new TextAsset { m_Bytes = bytes, m_Text = Encoding.UTF8.GetString(bytes) };
        public string text => m_Text;
        public byte[] bytes => m_Bytes ?? Encoding.UTF8.GetBytes(m_Text);
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] int m_Frequency = 44100, m_Channels = 2;
        internal AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Length = (float)lengthSamples / frequency, m_Frequency = frequency, m_Channels = channels };
        public float length => m_Length;
        public int frequency => m_Frequency;
        public int channels => m_Channels;
        public int samples => (int)(m_Length * m_Frequency);
        public bool LoadAudioData() => true;
    }

    public class RuntimeAnimatorController : Object
    {
        protected internal RuntimeAnimatorController() { }
    }

    public sealed class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] int[] m_Triangles = new int[0];
        [SerializeField] Vector2[] m_UV = new Vector2[0];
        [SerializeField] Color[] m_Colors = new Color[0];
        public Mesh() { }
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])(value ?? new int[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = (Color[])(value ?? new Color[0]).Clone(); }
        public int vertexCount => m_Vertices.Length;
        public void Clear() { m_Vertices = new Vector3[0]; m_Triangles = new int[0]; m_UV = new Vector2[0]; m_Colors = new Color[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }
}
