// Stand-in for Unity's value types, clock, PlayerPrefs, Application, Resources, Debug, UI, 2D physics and the phone
// (Handheld, AndroidJavaClass/AndroidJavaObject). Not Unity: only the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 right
        {
            get { return new Vector2(1, 0); }
        }

        public static Vector2 left
        {
            get { return new Vector2(-1, 0); }
        }

        public static Vector2 operator *(Vector2 v, float f)
        {
            return new Vector2(v.x * f, v.y * f);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public struct Color
    {
        public float a;
    }

    public static class Random
    {
        internal static System.Random state = new System.Random(1);

        public static int Range(int min, int max)
        {
            return state.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)state.NextDouble() * (max - min);
        }
    }

    // Simulated time: each frame is Engine.FrameSeconds, whatever the wall clock does.
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float realtimeSinceStartup;

        internal static void Advance()
        {
            unscaledDeltaTime = Engine.FrameSeconds;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
        }
    }

    // Kept in a file under Application.persistentDataPath, written at every Set.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Load()
        {
            values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        static void Set(string key, string value)
        {
            values[key] = value ?? string.Empty;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        IPhonePlayer,
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = string.Empty;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "UFOGame");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        static int frameRate;

        public static int targetFrameRate
        {
            get { return frameRate; }
            set
            {
                frameRate = value;
                Debug.Log("[Unity] targetFrameRate = " + value);
            }
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
        internal byte[] data;

        // No decoding: the bytes that were read are handed back.
        public byte[] EncodeToJPG()
        {
            return data;
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // A sprite is a blank placeholder named by its path: the art is not in this repository.
        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out Object asset))
            {
                return asset as T;
            }
            return typeof(T) == typeof(Sprite) ? (T)(Object)new Sprite { name = path } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("[Phone] Vibrate");
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Debug.Log("[Animator] " + gameObject.name + " " + name + " = " + value);
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    // No simulation: contacts come from the host; a force only changes the velocity.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public RigidbodyType2D bodyType = RigidbodyType2D.Kinematic;
        public bool simulated = true;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = velocity + force;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    // The phone's Java side: each call is printed; Call<T> answers what was last set for that method name.
    public class AndroidJavaObject : IDisposable
    {
        public static Dictionary<string, string> answers = new Dictionary<string, string>();
        readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public override string ToString()
        {
            return className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Java] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Answer<T>(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName);
        }

        T Answer<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(name == "getInstance" ? className : name);
            }
            return answers.TryGetValue(name, out string value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : default;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = new Color { a = 1 };
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}
