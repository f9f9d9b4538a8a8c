/*
 * Button row for using stocked props. Child i of this transform is bound to
 * PropComponent.PropEnums[i]; its button calls Call, and its label shows the stored count. Call
 * spends one prop from GameData whenever stock is above zero, awaits a new prop from GameRoot.Prop
 * and adds it to PropBox. With no stock it shows a toast.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Prop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Game.UI
{
    public class UIPropCount : MonoBehaviour
    {
        private Dictionary<PropEnum, ButtonBase> PropButtons = new Dictionary<PropEnum, ButtonBase>();
        private Dictionary<PropEnum, TextMeshProUGUI> PropTextCounts = new Dictionary<PropEnum, TextMeshProUGUI>();

        private void Awake()
        {
            int i = 0;
            for (; i < transform.childCount; i++)
            {
                var trans = transform.GetChild(i);
                var buttonBase = trans.GetComponentInChildren<ButtonBase>();
                // There must be a PropEnums entry for every child. The local inside the loop gives
                // each listener its own prop.
                var propEnum = PropComponent.PropEnums[i];
                buttonBase.onClick.AddListener(() => { Call(propEnum); });
                var text = trans.GetComponentInChildren<TextMeshProUGUI>();
                // A prop repeated in PropEnums would make this Add throw.
                PropTextCounts.Add(propEnum, text);
                UpdateCount(propEnum);
            }
        }

        private void UpdateCount(PropEnum propEnum)
        {
            PropTextCounts[propEnum].text = GameData.GetPropCount(propEnum).ToString();
        }

        private async void Call(PropEnum propEnum)
        {
            if (GameData.GetPropCount(propEnum) > 0)
            {
                // Stock drops before the await, so each click made while a prop loads spends one
                // more.
                GameData.AddPropCount(propEnum, -1);
                UpdateCount(propEnum);
                var prop = await GameRoot.Prop.AwaitShowProp((int) propEnum, Vector2.down * 10);
                PropBox.AddProp(prop);
            }
            else
            {
                CommonUI.Instance.SetToast("Toast.SorryNoMoreThatProp");
            }
        }
    }
}
