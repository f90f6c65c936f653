// Stand-in for Unity's UnityEngine engine API: PlayerPrefs, Resources, scenes, logging and plain device/application services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string filePath;

        // Host-facing: sets the backing file (null = memory only) and reads it if it exists, replacing what is in memory.
        public static void Load(string path)
        {
            lock (values)
            {
                filePath = path;
                values.Clear();
                if (path == null || !File.Exists(path))
                {
                    return;
                }
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    string key = Unescape(parts[0]);
                    string value = Unescape(parts[2]);
                    switch (parts[1])
                    {
                        case "int":
                            values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        default:
                            values[key] = value;
                            break;
                    }
                }
            }
        }

        // Writes "key<TAB>type<TAB>value" lines, with tabs, newlines and backslashes escaped.
        public static void Save()
        {
            lock (values)
            {
                if (filePath == null)
                {
                    return;
                }
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in values)
                {
                    string type = pair.Value is int ? "int" : "string";
                    string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                    text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
                }
                string directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
                Directory.CreateDirectory(directory);
                File.WriteAllText(filePath, text.ToString());
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static bool HasKey(string key)
        {
            lock (values)
            {
                return values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (values)
            {
                values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (values)
            {
                values.Clear();
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            lock (values)
            {
                values[key] = value;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    result.Append(s[i] == 't' ? '\t' : (s[i] == 'n' ? '\n' : (s[i] == 'r' ? '\r' : s[i])));
                }
                else
                {
                    result.Append(s[i]);
                }
            }
            return result.ToString();
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] bytes, string text)
        {
            data = bytes;
            this.text = text;
        }

        public string text { get; private set; }

        public byte[] bytes { get { return (byte[])data.Clone(); } }
    }

    public static class Resources
    {
        private static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv", ".yaml", ".htm", ".html" };
        private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".tif", ".tiff", ".exr" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Host-facing: where Load looks for files.
        public static string RootDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // The file named path (any extension) under RootDirectory: data files load as TextAsset, images as Texture2D or Sprite.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            string extension = Path.GetExtension(file).ToLowerInvariant();
            bool isText = Array.IndexOf(textExtensions, extension) >= 0;
            bool isImage = Array.IndexOf(imageExtensions, extension) >= 0;
            Type assetType = isText ? typeof(TextAsset) : (isImage ? (systemTypeInstance == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D)) : null);
            if (assetType == null || !systemTypeInstance.IsAssignableFrom(assetType))
            {
                return null;
            }
            string key = file + "|" + assetType.Name;
            if (loaded.TryGetValue(key, out Object asset) && asset != null)
            {
                return asset;
            }
            if (isText)
            {
                asset = new TextAsset(File.ReadAllBytes(file), File.ReadAllText(file));
            }
            else
            {
                asset = assetType == typeof(Sprite) ? new Sprite() : new Texture2D(1, 1);
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            loaded[key] = asset;
            return asset;
        }

        private static string FindFile(string path)
        {
            string directory = Path.Combine(RootDirectory, Path.GetDirectoryName(path) ?? string.Empty);
            string stem = Path.GetFileName(path);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            string match = null;
            foreach (string file in Directory.GetFiles(directory))
            {
                string fileStem = Path.GetFileNameWithoutExtension(file);
                if (fileStem == stem)
                {
                    return file;
                }
                if (match == null && string.Equals(fileStem, stem, StringComparison.OrdinalIgnoreCase))
                {
                    match = file;
                }
            }
            return match;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("[error] " + exception); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        Android = 11
    }

    public static class Application
    {
        // A player platform, never an editor one.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Shader
    {
        private static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }

        public static void SetGlobalVector(string name, Vector4 vec) { globals[name] = vec; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in Android device"; } }
    }

    public enum FullScreenMovieControlMode
    {
        Hidden
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFill
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Console.WriteLine("[movie] " + path);
            return true;
        }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        // Host-facing: the builder that makes the scene's objects.
        public static void Register(string name, Action build) { builders[name] = build; }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return null;
            }
            build();
            AsyncOperation operation = new AsyncOperation();
            operation.isDone = true;
            return operation;
        }

        internal static void Clear() { builders.Clear(); }
    }
}
