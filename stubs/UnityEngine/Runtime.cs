// Stand-in for the Unity engine: Application, Resources, Input, Screen, Debug and Physics.
// Values a device would give (touches, keys, screen, language, data folder) are set by the host or a test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage { English, Korean, Japanese, Vietnamese, Unknown }

    public class AsyncOperation : YieldInstruction { }

    public static class Application
    {
        static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                // Unity's persistentDataPath is read-only; here a host may set it, and if it is
                // unset it falls back to a folder under the temp path, which is created on every
                // read.
                if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string identifier = "com.standin.game";
        public static int loadedLevel;
        public static string loadedLevelName = "";

        /// <summary>Not Unity's: the level the game asked for last (null when none); the host loads it.</summary>
        public static string RequestedLevel;
        /// <summary>Not Unity's: true once the game called Quit.</summary>
        public static bool QuitRequested;

        public static AsyncOperation LoadLevelAsync(string name)
        {
            // Unlike Unity, no scene is loaded: the name is only recorded, and the returned
            // operation does nothing.
            RequestedLevel = name;
            return new AsyncOperation();
        }
        public static AsyncOperation LoadLevelAsync(int index)
        {
            // 같은 번호면 지금 씬 이름으로 다시 읽는다
            RequestedLevel = index == loadedLevel ? loadedLevelName : index.ToString();
            return new AsyncOperation();
        }
        public static void Quit() { QuitRequested = true; }

        internal static void Reset()
        {
            RequestedLevel = null;
            QuitRequested = false;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Unity loads any asset type from built Resources folders; this stub reads only a .xml
            // file beside the assembly and wraps it as a TextAsset.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public enum KeyCode { None, Escape, Space, Return }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] touchList = new Touch[0];
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();

        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Vector3 mousePosition;
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>Not Unity's: the touches the device reports until changed.</summary>
        public static void SetTouches(params Touch[] list) { touchList = list ?? new Touch[0]; }
        /// <summary>Not Unity's: a mouse button held or let go.</summary>
        public static void SetMouseButton(int button, bool held) { if (held) buttons.Add(button); else buttons.Remove(button); }
        /// <summary>Not Unity's: a key pressed; GetKeyDown holds for the next frame.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        internal static void EndFrame() { down.Clear(); }
        internal static void Reset()
        {
            down.Clear();
            buttons.Clear();
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Debug
    {
        // 화면 표시용: 아무것도 하지 않는다
        public static void Log(object message) { }
        public static void LogWarning(object message) { }
        public static void LogError(object message) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual float Reach { get { return 0f; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override float Reach
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Collision
    {
        readonly Collider other;
        public Collision(Collider other) { this.other = other; }
        public Collider collider { get { return other; } }
        public GameObject gameObject { get { return other.gameObject; } }
        public Transform transform { get { return other.transform; } }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> hits = new List<Collider>();
            foreach (GameObject go in EngineLoop.Objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    // Only sphere colliders have a size here. Box, capsule and mesh colliders
                    // count as a point at their transform's position, while Unity tests their real
                    // shapes.
                    Vector3 center = c is SphereCollider s ? c.transform.TransformPoint(s.center) : c.transform.position;
                    if (c.enabled && Vector3.Distance(center, position) <= radius + c.Reach) hits.Add(c);
                }
            }
            return hits.ToArray();
        }
    }
}
