/*
 * Preloads the assets listed in the DRPool data table, then switches to the Play scene. StartLoad
 * groups asset paths by type key and starts a coroutine per type that requests one asset per
 * frame. Every success or failure callback goes through LoadSuccessAndCheck, which counts it and
 * pushes progress to LoadingAnim. Once the count reaches TotalLoadSum, it fires the per-type
 * events and schedules the scene change. Loaded assets are kept by id in static maps and in
 * AllAssetList for unloading, and the static hasLoaded flag makes later visits skip straight to
 * Play.
 */
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using MEC;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using App.Scripts.Custom.AssetBundle;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager;
using App.Scripts.Custom.Manager.Input;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.UI;
using App.Scripts.Custom.Manager.Audio;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Optimization.LazyLoad;
using App.Scripts.Utility;
using App.Scripts.Utility.TimeUtil;
using UniRx;

namespace App.Scripts.Custom._3_Loading
{
    public class LoadingManager : MonoSingleton<LoadingManager>
    {
        /// <summary>
        /// Fraction of requests finished, from 0 to 1; writing Progress also updates the loading
        /// animation.
        /// </summary>
        private static float m_Progress;

        private static float Progress
        {
            get => 
                m_Progress;
            set
            {
                m_Progress = value;
                LoadingAnim.Instance.UpdateProgress(m_Progress);
            }
        }

        /// <summary>
        /// 用来设置实体的加载回调
        /// </summary>
        private static LoadAssetCallbacks LoadAssetEntityCallbacks = new LoadAssetCallbacks(OnLoadAssetSuccess, OnLoadAssetFailure);

        /// <summary>
        /// 用来设置UI的加载回调
        /// </summary>
        private static LoadAssetCallbacks LoadAssetUICallbacks = new LoadAssetCallbacks(OnLoadAssetSuccess, OnLoadAssetFailure);

        /// <summary>
        /// 用来设置VFX的加载回调
        /// </summary>
        private static LoadAssetCallbacks LoadAssetVFXCallbacks = new LoadAssetCallbacks(OnLoadAssetSuccess, OnLoadAssetFailure);

        /// <summary>
        /// 用来设置图集的加载回调
        /// </summary>
        private static LoadAssetCallbacks LoadTextureAssetCallbacks = new LoadAssetCallbacks(OnLoadSpriteSuccess, OnLoadAssetFailure);

        /// <summary>
        /// Loaded prefabs keyed by data-table id, one map per asset type; they are cleared at the
        /// start of every load.
        /// </summary>
        private static Dictionary<int, GameObject> AssetUIMap = new Dictionary<int, GameObject>();
        private static Dictionary<int, GameObject> AssetEntityMap = new Dictionary<int, GameObject>();
        private static Dictionary<int, GameObject> AssetPoolMap = new Dictionary<int, GameObject>();

        /// <summary>
        /// 一级Key:"AssetEntity","AssetUI","AssetVFX"
        /// 二级Key：物体ID，对应的路径
        /// </summary>
        private static Dictionary<string, Dictionary<int, string>> loadAssetMap = new Dictionary<string, Dictionary<int, string>>();

        private static Dictionary<int, Sprite> AssetSpriteMap = new Dictionary<int, Sprite>();

        /// <summary>
        /// Number of callbacks needed before loading counts as finished: the sum of entries over
        /// all type groups.
        /// </summary>
        private static int TotalLoadSum;

        /// <summary>
        /// Static, so it survives scene changes; once true, Start goes straight to the Play scene.
        /// </summary>
        private static bool hasLoaded;

        /// <summary>
        /// Counts finished requests, both successes and failures.
        /// </summary>
        private static AtomicInt CurrentLoadSum = new AtomicInt(0);

        /// <summary>
        /// 所有加载进来的资源，统一保存在这里
        /// </summary>
        private static GameFrameworkLinkedList<object> AllAssetList = new GameFrameworkLinkedList<object>();

        protected void Start()
        {
            // A later visit to this scene does not reload the assets and only schedules the Play
            // scene.
            if (hasLoaded)
            {
                LoadScenePlay().RunCoroutine();
                return;
            }
            StartCo();
            StartLoad();
        }

        private static void StartCo()
        {
            LoadingAnim.Instance.SetLoading(true);
        }

        private void UnloadAllAsset(object sender, GameEventArgs e)
        {
            UnloadAllAsset();
        }

        private void StartLoad()
        {
            AssetUIMap.Clear();
            AssetEntityMap.Clear();
            AssetPoolMap.Clear();
            AssetSpriteMap.Clear();
            CurrentLoadSum.Set(0);
            loadAssetMap.Clear();
            // Splitting the joined string gives the list of type keys, here just "AssetPool"; each
            // key maps to every DRPool id and its asset path.
            var assetTypes = string.Join("#", "AssetPool").Split('#');
            // ToDictionary throws if two DRPool rows share an Id.
            var preloadList = GameRoot.DataTable.GetDataTable<DRPool>().ToDictionary(item => item.Id, item => item.AssetPath);
            foreach (var assetType in assetTypes)
            {
                loadAssetMap.Add(assetType, preloadList);
            }
            // For example, one key with 12 rows gives 12, so loading ends on the 12th callback.
            TotalLoadSum = loadAssetMap.Values.Sum(dictionary => dictionary.Count);
            foreach (var key in loadAssetMap.Keys)
            {
                var assetMap = loadAssetMap[key];
                // Each key picks its loader. Pool assets use the VFX callbacks, which share their
                // handlers with the entity callbacks and are told apart by AssetType.Pool.
                switch (key)
                {
                    case "AssetEntity":
                        LoadAssetAsync(assetMap, LoadAssetEntityCallbacks, AssetType.Entity).RunCoroutine();
                        break;
                    case "AssetTexture":
                        LoadSpriteAssetAsync(assetMap, LoadTextureAssetCallbacks).RunCoroutine();
                        break;
                    case "AssetUI":
                        LoadAssetUI();
                        break;
                    case "AssetPool":
                        LoadAssetAsync(assetMap, LoadAssetVFXCallbacks, AssetType.Pool).RunCoroutine();
                        break;
                }
            }
        }

        private void LoadAssetUI()
        {
            
        }

        private static IEnumerator<float> LoadAssetAsync(Dictionary<int, string> preloadList, LoadAssetCallbacks loadAssetCallbacks, AssetType assetType)
        {
            foreach (var pair in preloadList)
            {
                GameRoot.Resource.LoadAsset(pair.Value, loadAssetCallbacks, new LoadAssetCallbackData(assetType, pair));

                // In MEC, yielding negative infinity waits one frame, so requests go out one per
                // frame rather than all at once.
                yield return float.NegativeInfinity;
            }
        }
        private static IEnumerator<float> LoadSpriteAssetAsync(Dictionary<int, string> preloadList, LoadAssetCallbacks loadSpriteAssetCallbacks)
        {
            foreach (var pair in preloadList)
            {
                // Passing the Sprite type makes the asset load as a sprite.
                GameRoot.Resource.LoadAsset(pair.Value, typeof(Sprite), loadSpriteAssetCallbacks, new LoadAssetCallbackData(AssetType.Texture, pair));
                yield return float.NegativeInfinity;
            }
        }

        private static void OnLoadAssetSuccess(string assetName, object asset, float duration, object userdata)
        {
            // Callbacks without LoadAssetCallbackData as user data are ignored and do not count
            // toward progress.
            if (userdata is LoadAssetCallbackData loadAssetCallbackData)
            {
                var id = loadAssetCallbackData.Pair.Key;
                switch (loadAssetCallbackData.AssetType)
                {
                    case AssetType.Entity:
                        AssetEntityMap[id] = asset as GameObject;
                        break;
                    case AssetType.UI:
                        AssetUIMap[id] = asset as GameObject;
                        break;
                    case AssetType.Pool:
                        AssetPoolMap[id] = asset as GameObject;
                        break;
                }
                // This check can fire the completion events, so the map entry is written before
                // it.
                LoadSuccessAndCheck();
                AllAssetList.Add(asset);
            }
        }
        private static void OnLoadSpriteSuccess(string assetName, object asset, float duration, object userdata)
        {
            if (userdata is LoadAssetCallbackData loadAssetCallbackData)
            {
                LoadSuccessAndCheck();
                AssetSpriteMap[loadAssetCallbackData.Pair.Key] = asset as Sprite;
                AllAssetList.Add(asset);
            }
        }
        
        private static void OnLoadAssetFailure(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            if (userData is LoadAssetCallbackData loadAssetCallbackData)
            {
                // A failed asset still counts, so one failure does not stall loading; its id
                // simply has no entry in the maps.
                LoadSuccessAndCheck();
            }
        }

        private static void LoadSuccessAndCheck()
        {
            CurrentLoadSum.Increment();
            Progress = GetProgress();
            // Everything after this runs once, on the callback that makes the count equal
            // TotalLoadSum.
            if (!IsLoadFinished()) return;
            foreach (var key in loadAssetMap.Keys)
            {
                switch (key)
                {
                    case "AssetEntity":
                        FireEntityEvent();
                        break;
                    case "AssetTexture":
                        FireSpriteEvent();
                        break;
                    case "AssetUI":
                        FireUIEvent();
                        break;
                    case "AssetPool":
                        FirePoolEvent();
                        break;
                }
            }
            hasLoaded = true;
            // LoadScenePlay waits 0.1 s before firing the scene change.
            LoadScenePlay().RunCoroutine();
        }

        private static IEnumerator<float> LoadScenePlay()
        {
            yield return Timing.WaitForSeconds(0.1f);
            ChangeSceneEventArgs.Acquire(SceneType.Play).Fire(null);
        }


        /// <summary>
        /// The integer count is divided as a float; for example, 3 of 12 gives 0.25.
        /// </summary>
        private static float GetProgress() => (float) CurrentLoadSum.Get() / TotalLoadSum;

        private static bool IsLoadFinished() => CurrentLoadSum.Get() == TotalLoadSum;

        private static void FirePoolEvent()
        {
            var assetEventArgs = PoolEventArgs.Acquire();
            // The event receives the id-to-prefab entries from AssetPoolMap, with Instance as the
            // sender.
            assetEventArgs.PoolMap.AddRange(AssetPoolMap);
            assetEventArgs.Fire(Instance);
        }

        private static void FireUIEvent()
        {
            
        }

        private static void FireSpriteEvent()
        {
        }

        private static void FireEntityEvent()
        {
        }

        private static void UnloadAllAsset()
        {
            // Hands every stored asset back to the resource manager and empties the list; the
            // per-type maps are not cleared here.
            AllAssetList.ForEach(o=>GameRoot.Resource.UnloadAsset(o));
            AllAssetList.Clear();
        }
    }
}
