/*
 * Shows the saved coin and gem totals with thousands separators. OnEnable refreshes both each time
 * the bar is activated. Code that changes GameData.Coin or GameData.Gem while the bar is showing
 * must call SetCoin or SetGem, because the bar does not watch the save itself.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Utility;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Common.UI
{
    /// <summary>
    /// The coin and gem bar; the Set methods refresh it from GameData.
    /// </summary>
    public class UIWealth : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI TextCoin;

        [SerializeField]
        private TextMeshProUGUI TextGem;

        private void OnEnable()
        {
            SetCoin();
            SetGem();
        }

        public void SetCoin()
        {
            TextCoin.text = AppUtility.ChangeThousandsSeparator(GameData.Coin);
        }

        public void SetGem()
        {
            TextGem.text = AppUtility.ChangeThousandsSeparator(GameData.Gem);
        }
    }
}
