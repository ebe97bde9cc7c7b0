// Stand-in for Unity's engine (UnityEngine): the engine's services — Time, Input, Debug, Resources,
// PlayerPrefs, Application, the Android bridge and ScreenCapture. Every print goes to Console.Out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // Simulated: EngineLoop.Frame advances it.
    public static class Time
    {
        internal static double now;
        internal static double realNow;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            now += deltaTime;
            realNow += dt;
        }

        internal static void Reset()
        {
            now = realNow = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32,
    }

    // The host sets the input for the next frame; EngineLoop.Frame clears it at its end.
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static bool down, up;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        // Only the primary button (0) is modelled.
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static void SetKeyDown(KeyCode key)
        {
            keys.Add(key);
        }

        public static void SetMouse(Vector3 position, bool down, bool up)
        {
            mousePosition = position;
            Input.down = down;
            Input.up = up;
        }

        internal static void Clear()
        {
            keys.Clear();
            down = up = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("[log] " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + message);
        }

        /// <summary>
        /// This only prints the endpoints and duration: the color argument is ignored and nothing
        /// is drawn, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
            Console.WriteLine("[debug] line " + start + " to " + end + " for " + duration + " s");
        }
    }

    // Order: prefabs the host registered, data assets in Resources/ beside the build, else a blank
    // placeholder for art types (named after the file).
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object> data = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        private static Dictionary<string, string> files;   // "Data/Levels/Level001" -> file

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            EngineLoop.MakeAsset(prefab);
            prefabs[path] = prefab;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (prefabs.TryGetValue(path, out GameObject prefab) && type.IsInstanceOfType(prefab))
            {
                return prefab;
            }
            Object asset = LoadData(path);
            if (!(asset is null))
            {
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return null;
            }
            string key = type.Name + ":" + path;
            if (!placeholders.TryGetValue(key, out asset))
            {
                bool prefabType = type == typeof(Object) || type == typeof(GameObject);
                asset = prefabType ? new GameObject(null, false, true) : (Object)Activator.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                placeholders[key] = asset;
            }
            return asset;
        }

        // The folder's data assets of that type, in the order of their file names.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            // Only data files are searched, so prefabs from RegisterPrefab and art placeholders
            // never appear in the result, though Unity's LoadAll returns every asset of the type
            // in the folder.
            string folder = path.TrimEnd('/') + "/";
            return Files().Keys.Where(k => k.StartsWith(folder, StringComparison.Ordinal))
                .OrderBy(k => Path.GetFileName(files[k]), StringComparer.Ordinal)
                .Select(LoadData)
                .Where(systemTypeInstance.IsInstanceOfType)
                .ToArray();
        }

        internal static void Clear()
        {
            prefabs.Clear();
            data.Clear();
            placeholders.Clear();
            files = null;
        }

        private static Dictionary<string, string> Files()
        {
            if (files == null)
            {
                files = new Dictionary<string, string>();
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(root))
                {
                    foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                        files[rel.Substring(0, rel.Length - Path.GetExtension(rel).Length)] = file;
                    }
                }
            }
            return files;
        }

        private static Object LoadData(string path)
        {
            if (!data.TryGetValue(path, out Object asset) && Files().TryGetValue(path, out string file))
            {
                data[path] = asset = Parse(file);
            }
            return asset;
        }

        // First line: the class name. Then "Field: value" lines (int, float, string, enum name); an
        // int[,] field is "Field:" and then its rows, one line of digits each: arr[digit, line].
        private static Object Parse(string file)
        {
            string[] lines = File.ReadAllLines(file);
            string className = lines[0].Trim();
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new InvalidDataException(file + ": no class " + className);
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string fieldName = lines[i].Substring(0, colon).Trim();
                string value = lines[i].Substring(colon + 1).Trim();
                FieldInfo field = type.GetField(fieldName) ?? throw new InvalidDataException(file + ": no field " + fieldName);
                if (field.FieldType == typeof(int[,]))
                {
                    string[] rows = lines.Skip(i + 1).Select(l => l.Trim()).TakeWhile(l => l.Length > 0 && !l.Contains(':')).ToArray();
                    var map = new int[rows.Length > 0 ? rows[0].Length : 0, rows.Length];
                    for (int line = 0; line < rows.Length; line++)
                    {
                        for (int digit = 0; digit < rows[line].Length; digit++)
                        {
                            map[digit, line] = rows[line][digit] - '0';
                        }
                    }
                    field.SetValue(asset, map);
                    i += rows.Length;
                }
                else
                {
                    field.SetValue(asset, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value)
                        : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return asset;
        }
    }

    // Kept in PlayerPrefs.json under Application.persistentDataPath, written on each Set.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        internal static void Forget()
        {
            loadedFrom = null;
        }

        private static Dictionary<string, string> Values()
        {
            if (loadedFrom != Application.persistentDataPath)
            {
                loadedFrom = Application.persistentDataPath;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            }
            return values;
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    // The game is an Android build.
    public static class Application
    {
        /// <summary>
        /// Settable here so the host can point saves elsewhere, whereas persistentDataPath and
        /// internetReachability are read-only in Unity. PlayerPrefs rereads its file whenever this
        /// path changes.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "SlidePuzzle");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static void OpenURL(string url)
        {
            // Prints the URL instead of opening it.
            Console.WriteLine("[device] OpenURL " + url);
        }
    }

    // The device side: Java calls are printed (the game's Android code is not here).
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            // Prints the call and returns; no Java method runs.
            Console.WriteLine("[device] " + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored.
        /// </summary>
        public AndroidJavaClass(string className)
        {
        }

        // Static fields are Java objects here, e.g. UnityPlayer.currentActivity.
        public T GetStatic<T>(string fieldName)
        {
            // The field name is ignored and each call returns a new AndroidJavaObject. Any T that
            // an AndroidJavaObject cannot be cast to, such as AndroidJavaClass, gives an
            // InvalidCastException.
            return (T)(object)new AndroidJavaObject();
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 black PNG: there is no renderer to capture.
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg==";

        public static void CaptureScreenshot(string filename, int superSize)
        {
            // The file is written at once and superSize is ignored, whereas Unity writes the file
            // only after the frame has rendered.
            File.WriteAllBytes(filename, Convert.FromBase64String(BlankPng));
            Console.WriteLine("[screen] screenshot written to " + filename);
        }
    }
}
