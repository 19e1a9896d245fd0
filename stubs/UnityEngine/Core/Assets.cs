// Stand-in for Unity's asset types: TextAsset, Texture, Texture2D, RenderTexture, Sprite, AudioClip, Material, Shader, Font (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) => m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        internal TextAsset(byte[] bytes) => m_Bytes = bytes;

        public byte[] bytes => (byte[])m_Bytes.Clone();

        public string text
        {
            get
            {
                bool bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(m_Bytes, 3, m_Bytes.Length - 3) : Encoding.UTF8.GetString(m_Bytes);
            }
        }

        public override string ToString() => text;
    }

    public class Texture : Object
    {
        internal int m_Width = 2, m_Height = 2;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        byte[] m_Encoded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        public bool LoadImage(byte[] data) => LoadImage(data, false);

        /// <summary>
        /// Only a PNG header's width and height are read, and the bytes are kept. A JPEG is
        /// accepted with the size unchanged. Unity decodes either format and resizes the texture to
        /// the image.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (!(data[0] == 0xFF && data[1] == 0xD8)) return false;
            m_Encoded = (byte[])data.Clone();
            return true;
        }

        /// <summary>
        /// This returns the loaded PNG bytes unchanged, or a blank, fully transparent PNG of the
        /// current size. Unity encodes the texture's current pixels.
        /// </summary>
        public byte[] EncodeToPNG() => m_Encoded != null && m_Encoded[0] == 0x89 ? (byte[])m_Encoded.Clone() : BlankPng(m_Width, m_Height);

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        /// <summary>
        /// This copies nothing here. Unity reads pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        static byte[] BlankPng(int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            var raw = new byte[(width * 4 + 1) * height];
            byte[] pixels;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
                pixels = ms.ToArray();
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels);
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            WriteInt(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite
            {
                name = texture != null ? texture.name : "",
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// This is always 0 here. Unity gives the clip's duration in seconds.
        /// </summary>
        public float length => 0f;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public int renderQueue => 2000;

        /// <summary>
        /// Any name gives a shader, made on first use and then cached. Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        int m_RenderQueue = -1;

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            foreach (var p in source.m_Values) m_Values[p.Key] = p.Value;
        }

        public Shader shader { get; set; }

        public int renderQueue
        {
            get => m_RenderQueue >= 0 ? m_RenderQueue : shader != null ? shader.renderQueue : 2000;
            set => m_RenderQueue = value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string name) => m_Values.TryGetValue(name, out var v) && v is T t ? t : default;

        /// <summary>
        /// This is true only for names already set on this material. Unity answers from the
        /// shader's properties.
        /// </summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(name);
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);

        internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) => this.name = name;
    }
}
