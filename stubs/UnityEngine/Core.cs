// Stands in for Unity: Time, Input, KeyCode, PlayerPrefs, Debug, Application, WWW, JsonUtility,
// WaitForSeconds and HideInInspector.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Alpha1, Alpha2, Alpha3, Alpha4, RightCommand
    }

    // the host sets what is pressed; a press or release lasts one frame
    public static class Input
    {
        public static Vector3 mousePosition;
        public static KeyCode? keyDown;
        public static bool mouseDown;
        public static bool mouseUp;

        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    // kept in memory for the run
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static string GetString(string key) { return prefs.TryGetValue(key, out var v) && v is string s ? s : ""; }
        public static int GetInt(string key) { return prefs.TryGetValue(key, out var v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return prefs.TryGetValue(key, out var v) && v is float f ? f : 0; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        // the folder of the game's assets, and a writable folder that the host chooses
        public static string dataPath;
        public static string persistentDataPath;
    }

    // reads a file URL; "jar:file://DATA!/assets/NAME" is DATA/StreamingAssets/NAME, where a build packs that folder
    public class WWW
    {
        public bool isDone;
        public byte[] bytes;

        public WWW(string url)
        {
            string path = url.Substring(url.IndexOf("file://") + 7);
            int jar = path.IndexOf("!/assets/");
            if (jar >= 0)
                path = Path.Combine(path.Substring(0, jar), "StreamingAssets", path.Substring(jar + 9));
            bytes = File.ReadAllBytes(path);
            isDone = true;
        }
    }

    // public fields; [NonSerialized] ones are skipped
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }
}
