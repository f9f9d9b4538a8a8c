/*
 * Stat panel showing damage, size, critical, width and accuracy. Labels are found by child path in
 * Awake. While enabled, the panel listens to StatComponent.OnStatUpdate and refreshes only the
 * label for the stat that changed; SetStatText refreshes all five. Damage, size and critical come
 * from GameRoot.Stat, and width and accuracy from the current board.
 */
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Statistic;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Game.UI
{
    public class UIGlobalStat : MonoBehaviour
    {
        private TextMeshProUGUI TextDamage;
        private TextMeshProUGUI TextSize;
        private TextMeshProUGUI TextCritical;
        private TextMeshProUGUI TextWidth;
        private TextMeshProUGUI TextAccuracy;

        private void Awake()
        {
            TextDamage = transform.FindByPath<TextMeshProUGUI>("Text_Damage.Text");
            TextSize = transform.FindByPath<TextMeshProUGUI>("Text_Size.Text");
            TextCritical = transform.FindByPath<TextMeshProUGUI>("Text_Critical.Text");
            TextWidth = transform.FindByPath<TextMeshProUGUI>("Text_Width.Text");
            TextAccuracy = transform.FindByPath<TextMeshProUGUI>("Text_Accuracy.Text");
        }

        private void OnEnable()
        {
            StatComponent.OnStatUpdate += StatComponentOnOnStatUpdate;
        }

        private void OnDisable()
        {
            StatComponent.OnStatUpdate -= StatComponentOnOnStatUpdate;
        }

        /// <summary>
        /// Any stat outside these five leaves the panel unchanged.
        /// </summary>
        private void StatComponentOnOnStatUpdate(EquipStat stat)
        {
            switch (stat)
            {
                case EquipStat.Damage:
                    UpdateDamage();
                    break;
                case EquipStat.Size:
                    UpdateSize();
                    break;
                case EquipStat.Critical:
                    UpdateCritical();
                    break;
                case EquipStat.Width:
                    UpdateWidth();
                    break;
                case EquipStat.Accuracy:
                    UpdateAccuracy();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Call this to fill every label at once. The event only covers later changes, so labels
        /// stay unset until this is called or each stat updates.
        /// </summary>
        public void SetStatText()
        {
            UpdateDamage();
            UpdateSize();
            UpdateCritical();
            UpdateWidth();
            UpdateAccuracy();
        }

        private void UpdateAccuracy()
        {
            // F0 rounds to a whole number: 87.6 shows as 88.
            TextAccuracy.text = BoardComponent.CurBoard.Accuracy.ToString("F0");
        }

        private void UpdateWidth()
        {
            // F1 keeps one decimal: 3 shows as 3.0.
            TextWidth.text = BoardComponent.CurBoard.BoardWidth.ToString("F1");
        }

        private void UpdateCritical()
        {
            // P0 multiplies by 100 and adds the culture's percent sign with no decimals: 0.25
            // shows as 25 %.
            TextCritical.text = GameRoot.Stat.Critical.ToString("P0");
        }

        private void UpdateSize()
        {
            // One decimal place, e.g. 1.25 shows as 1.3 or 1.2 depending on the value's binary
            // rounding.
            TextSize.text = GameRoot.Stat.Size.ToString("F1");
        }

        private void UpdateDamage()
        {
            // Whole number, so fractional damage is rounded for display only.
            TextDamage.text = GameRoot.Stat.Damage.ToString("F0");
        }
    }
}
