// Stand-in for UnityGameFramework's ResourceComponent (outside library, not served by NuGet): asset loading from registered prefab builders and repo files.
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Loads assets by asset path ("Assets/..."). An asset name resolves, in this order, to:
    /// the prefab registered for it with RegisterPrefab (a GameObject, built once and kept hidden);
    /// a blank Sprite named after the file, when Sprite is asked for or the path ends in .png, .jpg,
    /// .jpeg, .psd, .tga or .spriteatlas (art is a placeholder); a TextAsset of the bytes of the file
    /// at that path in the repo; else the failure callback with NotExist (logged as an error when
    /// there is no failure callback). An asset that is not of the asked type fails with TypeError.
    /// As in Unity, callbacks run on a following frame (after that frame's Update), duration 0.
    /// The same prefab or sprite object is returned for the same path. Registrations survive
    /// EngineLoop.Reset (the start registers again anyway); built prefabs, sprites and pending
    /// loads are dropped.
    /// </summary>
    public class ResourceComponent : GameFrameworkComponent
    {
        private static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<(int frame, Action run)> pending = new List<(int, Action)>();
        private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".spriteatlas" };
        private static GameObject prefabHolder;

        static ResourceComponent()
        {
            EngineLoop.AfterUpdate += RunPending;
            EngineLoop.Resetting += () =>
            {
                prefabs.Clear();
                sprites.Clear();
                pending.Clear();
                prefabHolder = null;
            };
        }

        /// <summary>
        /// The start registers the builder of the prefab at an asset path. The builder runs on the
        /// first load; its GameObject is then moved under an inactive holder kept across scenes, so
        /// it stays out of the scene (no Update, physics or Find) and serves as the original that
        /// Instantiate copies. (Awake and OnEnable of components the builder adds run once while
        /// it builds, as the object starts at the root.)
        /// </summary>
        public static void RegisterPrefab(string assetPath, Func<GameObject> build)
        {
            if (string.IsNullOrEmpty(assetPath)) throw new GameFrameworkException("Asset path is invalid.");
            string key = Normalize(assetPath);
            builders[key] = build ?? throw new GameFrameworkException("Prefab builder is invalid.");
            if (prefabs.TryGetValue(key, out GameObject old))
            {
                prefabs.Remove(key);
                if (old != null) DestroyImmediate(old);
            }
        }

        public void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData = null) =>
            LoadAsset(assetName, (Type)null, loadAssetCallbacks, userData);

        /// <summary>assetType may be null (any asset).</summary>
        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            if (string.IsNullOrEmpty(assetName)) throw new GameFrameworkException("Asset name is invalid.");
            if (loadAssetCallbacks == null) throw new GameFrameworkException("Load asset callbacks is invalid.");
            Load(assetName, assetType, asset => loadAssetCallbacks.LoadAssetSuccessCallback(assetName, asset, 0f, userData), (status, message) =>
            {
                if (loadAssetCallbacks.LoadAssetFailureCallback != null) loadAssetCallbacks.LoadAssetFailureCallback(assetName, status, message, userData);
                else Debug.LogError($"Load asset '{assetName}' failed ({status}): {message}");
            });
        }

        /// <summary>The bytes of the file at that path in the repo.</summary>
        public void LoadBinary(string binaryAssetName, LoadBinaryCallbacks loadBinaryCallbacks, object userData = null)
        {
            if (string.IsNullOrEmpty(binaryAssetName)) throw new GameFrameworkException("Binary asset name is invalid.");
            if (loadBinaryCallbacks == null) throw new GameFrameworkException("Load binary callbacks is invalid.");
            Later(() =>
            {
                string path = ResolvePath(binaryAssetName);
                if (File.Exists(path))
                {
                    loadBinaryCallbacks.LoadBinarySuccessCallback(binaryAssetName, File.ReadAllBytes(path), 0f, userData);
                    return;
                }
                string message = $"Binary asset '{binaryAssetName}' does not exist (no file at '{path}').";
                if (loadBinaryCallbacks.LoadBinaryFailureCallback != null) loadBinaryCallbacks.LoadBinaryFailureCallback(binaryAssetName, LoadResourceStatus.NotExist, message, userData);
                else Debug.LogError($"Load binary failed (NotExist): {message}");
            });
        }

        /// <summary>Nothing to free: loaded prefabs and sprites stay cached for later loads.</summary>
        public void UnloadAsset(object asset)
        {
            if (asset == null) throw new GameFrameworkException("Asset is invalid.");
        }

        /// <summary>An asset path ("Assets/...") from the folder that holds Assets/; an absolute path as it is.</summary>
        internal static string ResolvePath(string assetPath)
        {
            if (Path.IsPathRooted(assetPath)) return assetPath;
            string root = Path.GetDirectoryName(Application.dataPath.TrimEnd('/', '\\'));
            return Path.GetFullPath(Path.Combine(root, Normalize(assetPath)));
        }

        /// <summary>The asynchronous load behind LoadAsset, also used by EntityComponent.</summary>
        internal static void Load(string assetName, Type assetType, Action<object> success, Action<LoadResourceStatus, string> failure)
        {
            Later(() =>
            {
                LoadResourceStatus status = Resolve(assetName, assetType, out object asset, out string message);
                if (status == LoadResourceStatus.Success) success(asset);
                else failure(status, message);
            });
        }

        private static void Later(Action run) => pending.Add((Time.frameCount, run));

        private static void RunPending()
        {
            if (pending.Count == 0) return;
            int frame = Time.frameCount;
            var due = pending.FindAll(p => p.frame < frame);
            pending.RemoveAll(p => p.frame < frame);
            foreach (var (_, run) in due)
            {
                try
                {
                    run();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static LoadResourceStatus Resolve(string assetName, Type assetType, out object asset, out string message)
        {
            asset = null;
            message = null;
            string key = Normalize(assetName);
            string path = null;
            if (builders.TryGetValue(key, out Func<GameObject> build))
            {
                try
                {
                    asset = GetPrefab(key, build);
                }
                catch (Exception e)
                {
                    message = $"Building prefab '{assetName}' threw: {e}";
                    return LoadResourceStatus.AssetError;
                }
                if (asset == null)
                {
                    message = $"The builder of prefab '{assetName}' returned null.";
                    return LoadResourceStatus.AssetError;
                }
            }
            else if ((assetType != null && typeof(Sprite).IsAssignableFrom(assetType)) || IsImage(key))
            {
                if (!sprites.TryGetValue(key, out Sprite sprite) || sprite == null) sprites[key] = sprite = Sprite.Create(Path.GetFileNameWithoutExtension(key));
                asset = sprite;
            }
            else
            {
                path = ResolvePath(assetName);
                if (File.Exists(path)) asset = new TextAsset(File.ReadAllBytes(path)) { name = Path.GetFileNameWithoutExtension(path) };
            }
            if (asset == null)
            {
                message = $"Asset '{assetName}' does not exist (no registered prefab, no file at '{path}').";
                return LoadResourceStatus.NotExist;
            }
            if (assetType != null && !assetType.IsInstanceOfType(asset))
            {
                message = $"Asset '{assetName}' is a {asset.GetType().Name}, not a {assetType.Name}.";
                asset = null;
                return LoadResourceStatus.TypeError;
            }
            return LoadResourceStatus.Success;
        }

        private static GameObject GetPrefab(string key, Func<GameObject> build)
        {
            if (prefabs.TryGetValue(key, out GameObject prefab) && prefab != null) return prefab;
            if (prefabHolder == null)
            {
                prefabHolder = new GameObject("[Prefabs]");
                prefabHolder.SetActive(false);
                prefabHolder.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(prefabHolder);
            }
            prefab = build();
            if (prefab == null) return null;
            prefab.transform.SetParent(prefabHolder.transform, false);
            prefabs[key] = prefab;
            return prefab;
        }

        private static bool IsImage(string path)
        {
            foreach (string extension in imageExtensions)
            {
                if (path.EndsWith(extension, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        private static string Normalize(string assetPath) => assetPath.Replace('\\', '/');
    }
}
