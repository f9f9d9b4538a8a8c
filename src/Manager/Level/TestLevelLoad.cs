/*
 * Loads a level file by number through the GameFramework resource component, either as an asset or
 * as raw binary, and turns its bytes into a LevelConfig by Zip decompression followed by ES3
 * deserialization.
 */
using GameFramework.Resource;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Level
{
    public class TestLevelLoad : MonoBehaviour
    {
        public int levelNumber;

        /// <summary>
        /// The callbacks are static because a field initializer cannot refer to instance methods.
        /// </summary>
        private LoadAssetCallbacks loadAssetCallbacks = new LoadAssetCallbacks(LoadAssetSuccessCallback, LoadAssetFailureCallback);

        public void LoadLevelAsset()
        {
            // {0:000} pads to three digits: level 7 becomes level_007.bytes, while 1000 stays
            // 1000.
            string assetName = string.Format("Assets/App/Data/Level/Binary/level_{0:000}.bytes", levelNumber);
            GameRoot.Resource.LoadAsset(assetName, loadAssetCallbacks);
        }

        private static void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userdata)
        {
            // The asset route yields a TextAsset whose bytes are read here; LoadLevelBinary
            // receives the byte array directly.
            var levelConfig = ES3.Deserialize<LevelConfig>(GameFramework.Utility.Zip.Decompress(((TextAsset)asset).bytes));
        }

        private static void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userdata)
        {
        }

        private LoadBinaryCallbacks loadBinaryCallbacks = new LoadBinaryCallbacks(LoadBinarySuccessCallback, LoadBinaryFailureCallback);

        public void LoadLevelBinary()
        {
            string binaryAssetName = string.Format("Assets/App/Data/Level/Binary/level_{0:000}.bytes", levelNumber);
            GameRoot.Resource.LoadBinary(binaryAssetName, loadBinaryCallbacks);
        }

        private static void LoadBinarySuccessCallback(string binaryAssetName, byte[] binaryBytes, float duration, object userdata)
        {
            ES3.Deserialize<LevelConfig>(GameFramework.Utility.Zip.Decompress(binaryBytes));
        }

        private static void LoadBinaryFailureCallback(string binaryAssetName, LoadResourceStatus status, string errorMessage, object userdata)
        {
        }
    }
}
