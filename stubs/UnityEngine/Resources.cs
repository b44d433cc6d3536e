// Stand-in for the Unity engine (not Unity; written from src/'s calls): Resources and the assets it loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Prefabs are what the host registered; other assets are read from files under folder.
    /// A loaded asset is the same object on every load until it is unloaded.
    /// </summary>
    public static class Resources
    {
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string[] extensions = { ".txt", ".xml", ".json", ".bytes", ".png", ".wav" };

        /// <summary>
        /// Makes the object and all below it a prefab under the path: out of the scene (no messages,
        /// not found), its root active so copies are.
        /// </summary>
        public static void Register(string path, GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
                t.gameObject.asset = true;
            prefab.active = true;
            EngineLoop.objects.RemoveAll(g => g.asset);
            prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// Text files give a TextAsset, a PNG a Sprite (or Texture2D) with a blank texture of its
        /// size, a WAV an AudioClip of its length; null when there is none.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            GameObject prefab;
            if (type.IsAssignableFrom(typeof(GameObject)) && prefabs.TryGetValue(path, out prefab))
                return prefab;
            string key = type.Name + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset))
                return asset;
            foreach (string ext in extensions)
            {
                string file = Path.Combine(folder, path + ext);
                if (!File.Exists(file))
                    continue;
                asset = Read(file, ext, type);
                if (type.IsInstanceOfType(asset))
                {
                    asset.name = Path.GetFileName(path);
                    loaded[key] = asset;
                    return asset;
                }
            }
            return null;
        }

        static Object Read(string file, string ext, Type type)
        {
            byte[] bytes = File.ReadAllBytes(file);
            if (ext == ".wav")
                return new AudioClip(WavLength(bytes));
            if (ext != ".png")
                return new TextAsset(bytes);
            // The IHDR chunk holds the width and height, big-endian, from byte 16.
            Texture2D texture = new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20));
            return type == typeof(Texture2D) ? (Object)texture : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        static int BigEndian(byte[] b, int i)
        {
            return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        }

        /// <summary>
        /// Seconds of sound: the data chunk's size over the fmt chunk's bytes per second.
        /// </summary>
        static float WavLength(byte[] b)
        {
            int byteRate = 0, data = 0;
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(b, i + 16);
                else if (id == "data")
                    data = BitConverter.ToInt32(b, i + 4);
            }
            return byteRate > 0 ? data / (float)byteRate : 0;
        }

        /// <summary>
        /// Forgets the asset, so the next load reads it again.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in new List<string>(loaded.Keys))
                if (ReferenceEquals(loaded[key], assetToUnload))
                    loaded.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    #region Assets

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart((char)0xFEFF); } }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Blank: the stand-in keeps no pixels.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            return new Color[blockWidth * blockHeight];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            return s;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal AudioClip(float length)
        {
            this.length = length;
        }
    }

    #endregion
}
