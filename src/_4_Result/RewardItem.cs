#region

using App.Scripts.Custom.Manager.Level.Edit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace App.Scripts.Custom._4_Result
{
    /// <summary>
    /// 獎勵道具物件
    /// </summary>
    public class RewardItem : MonoBehaviour
    {
        /// <summary>
        /// 圖片
        /// </summary>
        [SerializeField]
        private Image ImageReward;

        /// <summary>
        /// 獎勵數量文字
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI TextValue;

        /// <summary>
        /// 設定獎勵道具內容
        /// </summary>
        /// <param name="sprite">獎勵圖片</param>
        /// <param name="value">獎勵數值</param>
        public void SetReward(Sprite sprite, int value)
        {
            // Sets only the sprite and the "+value" text; showing the object is left to the
            // caller.
            this.ImageReward.sprite = sprite;
            this.TextValue.text = $"+{value}";
        }
    }
}
