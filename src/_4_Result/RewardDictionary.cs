#region

using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Manager.Level.Edit;
using UnityEngine;

#endregion

namespace App.Scripts.Custom._4_Result
{
    /// <summary>
    /// 獎勵字典
    /// </summary>
    [System.Serializable]
    public class RewardDictionary : UnitySerializedDictionary<RewardType, Sprite>
    {
    }
}
