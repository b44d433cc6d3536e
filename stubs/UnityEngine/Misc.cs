// Stand-in for the Unity engine (not Unity; written from src/'s calls): application, screen, prefs, log, camera, renderers, audio, scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    #region Application

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum SystemLanguage { English, Portuguese, Spanish, German, French, Italian, Unknown }

    /// <summary>
    /// Links and quitting are only noted, for the host to read.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "com.example.game";

        public static List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    /// <summary>
    /// Settable by the host; 1024x768 by default.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    /// <summary>
    /// Writes nothing. A release build, unless a test's own call sets isDebugBuild.
    /// </summary>
    public static class Debug
    {
        public static bool isDebugBuild;
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogException(Exception exception) { }
    }

    /// <summary>
    /// Kept in memory. A value read as another type than it was stored gives the default.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    #endregion

    #region Camera

    /// <summary>
    /// Screen pixels are world units: a screen point is the world point with the same x and y.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera active in the scene.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled)
                        return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, 0), Vector3.forward);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    #endregion

    #region Renderers

    /// <summary>
    /// Only holds its values; nothing is drawn.
    /// </summary>
    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    #endregion

    #region Audio

    /// <summary>
    /// Plays nothing; isPlaying is true from Play until the clip's length has passed in Time.time
    /// (for ever when looping), or Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        bool playing;
        float startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time < startTime + clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    #endregion
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are not loaded, only noted.
    /// </summary>
    public static class SceneManager
    {
        public static List<string> loadedScenes = new List<string>();

        public static void LoadScene(string sceneName)
        {
            loadedScenes.Add(sceneName);
        }
    }
}
