// Stand-in for the rest of the Unity engine that the game's scripts call (time, PlayerPrefs, logging,
// resources, screen, application, input, attributes, value types, IMGUI, audio and the Android bridge).
// Nothing is rendered or played: GUI.Label keeps what it is given, and audio has no device behind it.
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.json beside the build: the class it names under "script", with its fields.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            string json = File.ReadAllText(file);
            string script = (string)JsonMapper.ToObject(json)["script"];
            return (Object)JsonMapper.ToObject(json, Engine.FindType(script));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable fields fixed at 1920 by 1080, unlike Unity, where they are read-only
        /// and report the real screen.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// platform is a settable field that defaults to Android, and Engine.Reset restores it; in
        /// Unity it is read-only and reports the real player.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string identifier = "com.company.game";
        public static event Action quitting;

        /// <summary>
        /// Unity's Quit ends the player, but here it only raises quitting and the host keeps
        /// running.
        /// </summary>
        public static void Quit() { quitting?.Invoke(); }
    }

    public static class Input
    {
        public static bool multiTouchEnabled;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public float volume = 1;

        public void PlayOneShot(AudioClip clip) { }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The last label drawn, for a host to read.</summary>
        public static (Rect position, string text, GUIStyle style) lastLabel;

        public static void Label(Rect position, string text, GUIStyle style) { lastLabel = (position, text, style); }
    }

    /// <summary>A Java object: here a C# object of the stand-in whose class has the Java class's full name.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly Type type;
        readonly object instance;

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        public T Call<T>(string methodName, params object[] args) { return (T)type.GetMethod(methodName).Invoke(instance, args); }

        public void CallStatic(string methodName, params object[] args) { type.GetMethod(methodName).Invoke(null, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return (T)type.GetMethod(methodName).Invoke(null, args); }

        public T GetStatic<T>(string fieldName)
        {
            object value = type.GetField(fieldName).GetValue(null);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value.GetType(), value) : (T)value;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(Engine.FindType(className) ?? throw new Exception("java.lang.ClassNotFoundException: " + className), null) { }
    }
}
