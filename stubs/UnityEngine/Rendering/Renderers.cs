// Stand-in for UnityEngine's sprites, materials and renderers (Unity engine, not rebuilt): no drawing;
// they keep the values that the game sets and give them back. Art is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank sprite placeholder.</summary>
    public class Sprite : Object
    {
        public static Sprite Create(string name)
        {
            return new Sprite { name = name };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();

        public Color color { get; set; } = Color.white;

        public void SetTextureOffset(int nameID, Vector2 value) => offsets[nameID] = value;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }
    }

    public enum SpriteDrawMode
    {
        Simple,
        Sliced,
        Tiled
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public SpriteDrawMode drawMode { get; set; }

        public Color color { get; set; } = Color.white;

        public Vector2 size { get; set; } = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public bool useWorldSpace { get; set; } = true;

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public float widthMultiplier { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Renderer
    {
        public float widthMultiplier { get; set; } = 1f;

        public float time { get; set; } = 1f;

        public void Clear()
        {
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play and Clear do nothing in this stub. In Unity, Play starts the system emitting and
        /// Clear removes the particles that are alive.
        /// </summary>
        public void Play()
        {
        }

        public void Clear()
        {
        }
    }

    public class Animator : Behaviour
    {
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point, through the camera (an overlay canvas lies over the main camera's view), in the rect's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (cam == null) cam = Camera.main;
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            localPoint = rect == null ? (Vector2)world : (Vector2)rect.InverseTransformPoint(world);
            // The result is always true here, while Unity returns false when the screen ray cannot
            // meet the rect's plane.
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Named by a using only.</summary>
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
