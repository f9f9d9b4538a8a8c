/*
 * Shows equipment icons in image slots under this transform. A slot can be set to an equip's
 * sprite or reset to the sprite the slots started with.
 */
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Entity;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Equip;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Manager.Game.UI
{
    public class UIEquipBox : MonoBehaviour
    {
        private Image[] EquipImages;
        private Sprite DefaultSprite;

        private void Awake()
        {
            EquipImages = new Image[transform.childCount];
            for (byte index = 0; index < EquipImages.Length; index++)
            {
                // Child n (counting from 0) is looked up as EquipImage{n+1}. The first non-null
                // sprite found becomes DefaultSprite, which ResetImage restores.
                EquipImages[index] = transform.FindByPath<Image>($"EquipImage{index + 1}.Image");
                if (DefaultSprite == null)
                {
                    DefaultSprite = EquipImages[index].sprite;
                }
            }
        }

        public void SetImage(byte index, BaseEquipEntity equip)
        {
            // index must be below the child count read in Awake.
            EquipImages[index].sprite = equip.EquipSprite;
        }
        
        public void ResetImage(byte index)
        {
            EquipImages[index].sprite = DefaultSprite;
        }

  
    }
}
