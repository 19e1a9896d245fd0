// Stand-in for Unity's UnityEngine.Resources, reading the Resources folder at Engine.ResourcesPath (engine stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_ArtExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".exr", ".wav", ".mp3", ".ogg", ".aif", ".mat", ".shader", ".ttf", ".otf", ".asset", ".placeholder" };
        static readonly string[] s_AudioExtensions = { ".wav", ".mp3", ".ogg", ".aif" };
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".exr" };
        internal const string PrefabSuffix = ".prefab.json";

        internal static void ClearCache()
        {
            s_Cache.Clear();
            ViewLoader.ClearCache();
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            if (path == null || !typeof(Object).IsAssignableFrom(type) && !type.IsInterface) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                var go = ViewLoader.Load(path);
                if (go != null)
                    return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
                if (type != typeof(Object)) return null;
            }
            foreach (var file in CandidateFiles(path))
            {
                var asset = FromFile(file, path, type);
                if (asset != null) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path) ?? "";
            var dir = ResolveDirectory(path);
            if (dir == null)
            {
                var single = Load(path, systemTypeInstance);
                return single != null ? new[] { single } : new Object[0];
            }
            var found = new List<Object>();
            var root = Path.GetFullPath(Engine.ResourcesPath);
            foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                var assetPath = rel.EndsWith(PrefabSuffix, StringComparison.OrdinalIgnoreCase)
                    ? rel.Substring(0, rel.Length - PrefabSuffix.Length)
                    : rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                var asset = rel.EndsWith(PrefabSuffix, StringComparison.OrdinalIgnoreCase) ? Load(assetPath, systemTypeInstance) : FromFile(file, assetPath, systemTypeInstance);
                if (asset != null && !found.Contains(asset)) found.Add(asset);
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(() => Load(path, type));

        /// <summary>
        /// Nothing is freed here, since the returned operation has no work; Unity's version unloads
        /// assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);
        /// <summary>
        /// The body is empty in this stub, whereas Unity frees the asset so that a later Load reads
        /// it from disk again.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        static string Normalize(string path) => path?.Replace('\\', '/').Trim('/');

        internal static string ResolveDirectory(string relative)
        {
            var dir = Engine.ResourcesPath;
            if (!Directory.Exists(dir)) return null;
            foreach (var part in relative.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var exact = Path.Combine(dir, part);
                if (Directory.Exists(exact)) dir = exact;
                else
                {
                    dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                    if (dir == null) return null;
                }
            }
            return dir;
        }

        internal static IEnumerable<string> CandidateFiles(string path)
        {
            int slash = path.LastIndexOf('/');
            var dir = ResolveDirectory(slash < 0 ? "" : path.Substring(0, slash));
            if (dir == null) return Enumerable.Empty<string>();
            var stem = path.Substring(slash + 1);
            return Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.Ordinal) ? 0 : 1)
                .ThenBy(f => f, StringComparer.Ordinal);
        }

        static Object FromFile(string file, string assetPath, Type requested)
        {
            if (file.EndsWith(PrefabSuffix, StringComparison.OrdinalIgnoreCase)) return null;
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var type = requested;
            if (type == typeof(Object))
                type = s_ImageExtensions.Contains(ext) ? typeof(Texture2D)
                    : s_AudioExtensions.Contains(ext) ? typeof(AudioClip)
                    : ext == ".mat" ? typeof(Material)
                    : s_ArtExtensions.Contains(ext) ? null : typeof(TextAsset);
            else if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type == null || type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(TextAsset) && s_ArtExtensions.Contains(ext)) return null;
            var key = file + "|" + type.FullName;
            if (s_Cache.TryGetValue(key, out var cached) && cached != null) return cached;
            var asset = Placeholder(file, type);
            if (asset == null) return null;
            asset.name = assetPath.Substring(assetPath.LastIndexOf('/') + 1);
            s_Cache[key] = asset;
            return asset;
        }

        static Object Placeholder(string file, Type type)
        {
            if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(file));
            if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                var tex = new Texture2D(2, 2);
                // Only PNG files are decoded here, and every other listed image format stays a
                // blank 2x2 texture; Unity imports each of these formats with its real pixels.
                if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) tex.LoadImage(File.ReadAllBytes(file));
                tex.name = Path.GetFileNameWithoutExtension(file);
                return type == typeof(Texture2D) ? tex : Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            // A fixed 2x2 render texture with a 24-bit depth buffer, whereas Unity loads the
            // asset's saved size and format.
            if (type == typeof(RenderTexture)) return new RenderTexture(2, 2, 24);
            // Every material gets the Standard shader and default settings here, whatever the file
            // holds; Unity loads the saved shader and properties.
            if (type == typeof(Material)) return new Material(Shader.Find("Standard"));
            // The shader is looked up by file name here, whereas Unity names a shader by the name
            // declared inside its source.
            if (type == typeof(Shader)) return Shader.Find(Path.GetFileNameWithoutExtension(file));
            try
            {
                return (Object)Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Resources: cannot make a placeholder " + type.Name + " for " + file + ": " + e.Message);
                return null;
            }
        }
    }
}
