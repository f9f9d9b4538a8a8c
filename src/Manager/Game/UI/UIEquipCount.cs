/*
 * Button row for using stocked equipment. Child i of this transform is bound to
 * EquipComponent.EquipStats[i]; its button calls Call, and its label shows the stored count. Call
 * spends one item from GameData only when stock is above zero and EquipBox reports room. It then
 * awaits a new equip from GameRoot.Equip and adds it to the box; otherwise it shows a toast.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom.Manager.Statistic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;


namespace App.Scripts.Custom.Manager.Game.UI
{
    public class UIEquipCount : MonoBehaviour
    {
        private Dictionary<EquipStat, ButtonBase> PropButtons = new Dictionary<EquipStat, ButtonBase>();
        private Dictionary<EquipStat, TextMeshProUGUI> EquipTextCounts = new Dictionary<EquipStat, TextMeshProUGUI>();

        private void Awake()
        {
            int i = 0;
            for (; i < transform.childCount; i++)
            {
                var trans = transform.GetChild(i);
                var buttonBase = trans.GetComponentInChildren<ButtonBase>();
                // There must be at least as many EquipStats as children. Declaring the local
                // inside the loop gives each listener its own stat.
                var equipEnum = EquipComponent.EquipStats[i];
                buttonBase.onClick.AddListener(() => { Call(equipEnum); });
                var text = trans.GetComponentInChildren<TextMeshProUGUI>();
                // A stat repeated in EquipStats would make this Add throw.
                EquipTextCounts.Add(equipEnum, text);
                UpdateCount(equipEnum);
            }
        }

        private void UpdateCount(EquipStat equipStat)
        {
            EquipTextCounts[equipStat].text = GameData.GetEquipCount(equipStat).ToString();
        }

        private async void Call(EquipStat equipStat)
        {
            if (GameData.GetEquipCount(equipStat) > 0)
            {
                if (EquipBox.CanAddEquip())
                {
                    // The count drops before the await, so a second click while loading sees the
                    // lower stock.
                    GameData.AddEquipCount(equipStat, -1);
                    UpdateCount(equipStat);
                    var equip = await GameRoot.Equip.AwaitShowEquip((int) equipStat, Vector2.down * 10);
                    EquipBox.AddEquip(equip);
                }
                else
                {
                    CommonUI.Instance.SetToast("Toast.SorryEquipSlotIsFull");
                }
            }
            else
            {
                CommonUI.Instance.SetToast("Toast.SorryNoMoreThatEquip");
            }
        }
    }
}
