/*
 * Combo score popup that swaps its image to the sprite GameRoot.Combo returns for a count, with
 * separate lookups for LevelMode and InfiniteMode.
 */
using App.Scripts.Custom.Manager.Fight;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Combo
{
    public class UIComboScore : UIBaseTextItem
    {
        public Image ImageScore;

        public void SetLevelModeCount(int count)
        {
            ImageScore.sprite = GameRoot.Combo.GetLevelModeComboSprite(count);
        }

        public void SetInfiniteModeCount(int count)
        {
            ImageScore.sprite = GameRoot.Combo.GetInfiniteModeComboSprite(count);
        }
    }
}
