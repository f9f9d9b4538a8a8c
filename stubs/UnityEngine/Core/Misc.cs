// Stand-in for UnityEngine's Debug, Application, Input, Camera, assets and attributes (Unity engine, not rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f)
        {
        }
    }

    public static class Application
    {
        /// <summary>Where saves go; the environment variable UNITY_PERSISTENT_DATA_PATH points it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The folder that holds Assets/; the environment variable UNITY_DATA_ROOT points it elsewhere.</summary>
        public static string dataPath
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
                if (string.IsNullOrEmpty(root))
                {
                    for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    {
                        if (Directory.Exists(Path.Combine(dir.FullName, "Assets")))
                        {
                            root = dir.FullName;
                            break;
                        }
                    }
                }
                return Path.Combine(root ?? Directory.GetCurrentDirectory(), "Assets");
            }
        }

    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Delete = 127,
        E = 101,
        Q = 113,
        X = 120,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouseHeld, mouseDown;
        private static GameObject mouseTarget;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>Held: the start's key press holds a key for its one frame.</summary>
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);

        /// <summary>The start's device commands: a finger or mouse at a screen point in pixels.</summary>
        public static void SetMouse(Vector3 position, bool? pressed)
        {
            mousePosition = position;
            if (pressed == true && !mouseHeld) mouseDown = true;
            if (pressed.HasValue) mouseHeld = pressed.Value;
        }

        /// <summary>The start's device commands: a key pressed for one frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>
        /// As Unity before Update: a press over a collider picks its object, which then gets OnMouseDrag
        /// each frame while the button is held.
        /// </summary>
        internal static void SendMouseEvents()
        {
            if (mouseDown && Camera.main is Camera camera)
            {
                mouseTarget = Physics2D.OverlapPoint(camera.ScreenToWorldPoint(mousePosition))?.gameObject;
            }
            if (!mouseHeld) mouseTarget = null;
            if (mouseTarget != null) EngineLoop.SendToObject(mouseTarget, "OnMouseDrag");
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
        }

        internal static void Reset()
        {
            EndFrame();
            mouseHeld = false;
            mouseTarget = null;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// An orthographic camera over the field: a screen of pixelWidth × pixelHeight pixels
    /// (Constant.Screen.StandardScreen) shows 2 × orthographicSize world units high, centred on the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in EngineLoop.AllObjects())
                {
                    if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() is Camera c) return c;
                }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;

        public int pixelWidth { get; set; } = 1080;

        public int pixelHeight { get; set; } = 1920;

        private float PixelsPerUnit => pixelHeight / (2f * orthographicSize);

        /// <summary>A screen point in pixels (z: the distance from the camera) to the world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) / PixelsPerUnit, c.y + (position.y - pixelHeight / 2f) / PixelsPerUnit, c.z + position.z);
        }

        /// <summary>A world point to screen pixels; z is its distance from the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) * PixelsPerUnit + pixelWidth / 2f, (position.y - c.y) * PixelsPerUnit + pixelHeight / 2f, position.z - c.z);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        public TextAsset(byte[] bytes) => data = bytes;

        public byte[] bytes => data;

        public string text => Encoding.UTF8.GetString(data);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }

        public string menuName { get; set; }

        public int order { get; set; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
