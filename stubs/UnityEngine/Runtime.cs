// Stand-in of the Unity engine: application, time, input, PlayerPrefs, Resources, camera, audio,
// animator, particles, textures and JSON, written from what the game's scripts call. There is no
// sound or picture here: audio, animators, particles and OpenURL each print one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English }
    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum KeyCode { None, Escape }
    public enum TextureFormat { ARGB32, RGB24 }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath { get; internal set; } = "data";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static SystemLanguage systemLanguage =
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("zh") ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Engine.Out.WriteLine("open url: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1920 by 1080 here, and SetResolution changes nothing. In Unity,
        /// these report the current display or window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class SystemInfo
    {
        /// <summary>The device's model; here the machine's name.</summary>
        public static string deviceModel => Environment.MachineName;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Out.WriteLine(message);
        public static void LogWarning(object message) => Engine.Out.WriteLine("warning: " + message);
        public static void LogError(object message) => Engine.Out.WriteLine("error: " + message);
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        /// <summary>The host presses a key: GetKeyDown is true for it during the next frame.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    /// <summary>Kept in PlayerPrefs.txt under Application.persistentDataPath: written on each set, read at start.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                values[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[1] == "float" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
            }
        }
        static void Save() => File.WriteAllLines(FilePath, values.Select(kv =>
            kv.Key + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));

        /// <summary>Every key with its value, for the host's listing.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All => values.ToList();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        /// <summary>
        /// Each set rewrites the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { values[key] = value; Save(); }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>First what the host registered (prefabs, sprites), else files under Resources/ beside the build.</summary>
    public static class Resources
    {
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            Object o = Engine.LoadAsset(path);
            if (o) return o;
            string file = Path.Combine(Folder, path);
            if (File.Exists(file + ".txt")) return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            if (File.Exists(file + ".png"))
            {
                var tex = new Texture2D(1, 1) { name = Path.GetFileName(path) };
                tex.LoadImage(File.ReadAllBytes(file + ".png"));
                return tex;
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static T[] LoadAll<T>(string path) where T : Object =>
            Engine.AssetPaths.Where(p => p.StartsWith(path + "/") && !p.Substring(path.Length + 1).Contains('/'))
                .Select(Load).OfType<T>().ToArray();
        /// <summary>
        /// The asset is loaded before this returns and isDone is already true, whereas Unity's
        /// request may finish on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path), isDone = true };
        /// <summary>
        /// Nothing is unloaded here, and the operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera found is returned, whatever its tag or enabled state. Unity's
        /// Camera.main returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault();
        /// <summary>Orthographic at the origin: 1080 screen pixels are 10.8 world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - Screen.width / 2f) / 100f, (p.y - Screen.height / 2f) / 100f, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x * 100f + Screen.width / 2f, d.y * 100f + Screen.height / 2f, d.z);
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; }
    }
    public class CanvasGroup : Behaviour { }

    public class SpriteRenderer : Behaviour
    {
        public int sortingOrder;
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        void Line(string what, AudioClip c) => Engine.Out.WriteLine("audio: " + name + " " + what + (c ? " " + c.name : ""));
        public void Play() { isPlaying = true; Line("Play", clip); }
        public void PlayOneShot(AudioClip c) => Line("PlayOneShot", c);
        public void Pause() { isPlaying = false; Line("Pause", null); }
        public void UnPause() { isPlaying = true; Line("UnPause", null); }
        public void Stop() { isPlaying = false; Line("Stop", null); }
    }

    public class Animator : Behaviour
    {
        /// <summary>What a state does to the objects, where the scene's animation changes more than a picture.</summary>
        [NonSerialized] public Action<string> onPlay;
        public void Play(string stateName)
        {
            Engine.Out.WriteLine("animator: " + name + " Play " + stateName);
            onPlay?.Invoke(stateName);
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] Vector3 shapeScale = Vector3.one;
        public struct ShapeModule
        {
            internal ParticleSystem system;
            public Vector3 scale { get => system.shapeScale; set => system.shapeScale = value; }
        }
        public ShapeModule shape => new ShapeModule { system = this };
        public void Play() => Engine.Out.WriteLine("particle: " + name + " Play " + shapeScale);
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Real pixels, row 0 at the bottom; GetPixel and SetPixel wrap coordinates outside the texture.</summary>
    public class Texture2D : Texture
    {
        internal Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }
        int Index(int x, int y) => ((y % height + height) % height) * width + ((x % width + width) % width);
        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors)
        {
            // Any length other than width*height throws here, including a longer array, which
            // Unity's SetPixels accepts, as its message says.
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, colors.Length);
        }
        public void Apply() { }
        public void Compress(bool highQuality) { }
        /// <summary>Nothing draws the screen here, so what is read is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, Color.clear);
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var data = new byte[tex.width * tex.height * 4];
            for (int y = 0; y < tex.height; y++)
                for (int x = 0; x < tex.width; x++)
                {
                    Color32 c = tex.GetPixel(x, tex.height - 1 - y);
                    int i = (y * tex.width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            tex.Resize(img.Width, img.Height);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int i = ((img.Height - 1 - y) * img.Width + x) * 4;
                    tex.SetPixel(x, y, new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]));
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is dropped here, while a Unity sprite keeps it in its pivot property.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also fills public properties and skips private fields marked
        /// SerializeField, unlike Unity's JsonUtility, which reads public and SerializeField fields
        /// only.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>
    /// Stand-in of the Android activity behind UnityPlayer.currentActivity, with its ad and billing
    /// services: every call prints "android: NAME(args)". The rewarded-video ad plays and then sends
    /// RewardedFinished to the UnityBridge object; billing answers unpaid, so nothing comes back.
    /// </summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) => Activity(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Activity(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => (T)Convert.ChangeType(Activity(methodName, args), typeof(T));
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(className + "." + fieldName);

        static object Activity(string method, object[] args)
        {
            Engine.Out.WriteLine("android: " + method + "(" + string.Join(", ", args) + ")");
            switch (method)
            {
                case "rewardVideoTip":
                    return Engine.Offline ? 0 : 1;
                case "showRewardedVideo":
                    Engine.Out.WriteLine("android: rewarded video played");
                    Engine.Post(() => GameObject.Find("UnityBridge")?.SendMessage("RewardedFinished"));
                    break;
                case "exitGame":
                    Engine.ExitRequested = true;
                    break;
            }
            return 0;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
