/*
 * Bundles an asset type with an int-to-string pair into one value, so a loading callback can
 * receive both as one argument.
 */
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace App.Scripts.Custom._3_Loading
{
    internal struct LoadAssetCallbackData
    {
        public AssetType AssetType;

        public KeyValuePair<int, string> Pair;

        public LoadAssetCallbackData(AssetType assetType, KeyValuePair<int, string> pair)
        {
            this.AssetType = assetType;
            this.Pair = pair;
        }
    }
}
