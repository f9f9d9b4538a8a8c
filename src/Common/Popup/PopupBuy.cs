/*
 * A single popup fills one shared set of icon, text and button widgets for several purchase and
 * tooltip cases, then opens itself. Each Set method writes only the widgets its case needs, shows
 * or hides the rest, and ends by calling Open. Values left from an earlier use stay in any widget
 * a later call does not touch. Purchase cases show the OK button and tooltip cases hide it.
 * Closing always goes through the override, which rebinds the OK button before the base close
 * runs.
 */
using App.Scripts.Custom._1_Home;
using App.Scripts.Custom.Manager.Localization;
using App.Scripts.Custom.Manager.Prop;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Custom.Utility;
using MEC;
using System.Collections.Generic;
using UnityEngine;
using App.Scripts.Custom.Common.UI;
using UnityEngine.UI;

namespace App.Scripts.Custom.Common.Popup
{
    public class PopupBuy : PopupBase
    {
        /// <summary>
        /// Index 0 is the icon beside coin prices, and SetCoin picks any index by its num argument,
        /// so SetCoin(2, ...) shows spriteCoin[2].
        /// </summary>
        public Sprite[] spriteCoin;
        /// <summary>
        /// Index 0 is the icon beside gem prices, and SetGem picks any index by its num argument.
        /// </summary>
        public Sprite[] spriteGem;
        public Sprite spriteEnergy;

        public Image ImageIcon;
        public Image ImageCostType;
        public TMPro.TextMeshProUGUI TextTitle;
        public TMPro.TextMeshProUGUI TextValue;
        public TMPro.TextMeshProUGUI TextInformation;
        public TMPro.TextMeshProUGUI TextCost;
        public ButtonBase ButtonOK;
        public ContentSizeFitter[] ContentSizeFitters;

        /// <summary>
        /// Runs each time the popup object becomes active, so the layouts are rebuilt on every
        /// showing.
        /// </summary>
        private void OnEnable()
        {
            Timing.RunCoroutine(Refresh());
        }

        //force to fit size after render and let all element get the correct position
        private IEnumerator<float> Refresh()
        {
            // Fitters are rebuilt in array order with a yield after each one, so three fitters
            // spread their rebuilds over three coroutine steps.
            foreach (var c in ContentSizeFitters)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(c.GetComponent<RectTransform>());
                yield return float.NegativeInfinity;
            }
        }

        public void UIReset()
        {
            // RemoveAllListeners also drops listeners added by other code, so after a reset
            // Click_Cancel is the OK button's only listener.
            ButtonOK.onClick.RemoveAllListeners();
            ButtonOK.onClick.AddListener(Click_Cancel);
        }

        /// <summary>
        /// Energy is priced in coins, and both amount and price go through
        /// ChangeThousandsSeparator.
        /// </summary>
        public void SetEnergy(int value, int costValue)
        {
            ShowOK();

            ImageCostType.sprite = spriteCoin[0];
            ImageCostType.Show();
            TextCost.text = AppUtility.ChangeThousandsSeparator(costValue);
            TextTitle.text = "Get Energy?";
            ImageIcon.sprite = spriteEnergy;
            ImageIcon.SetNativeSize();
            ImageIcon.Show();
            TextValue.text = AppUtility.ChangeThousandsSeparator(value);
            TextValue.Show();
            TextInformation.Hide();
            Open();
        }

        /// <summary>
        /// Coins are priced in gems, and num picks only the displayed coin icon.
        /// </summary>
        public void SetCoin(int num, int value, int costValue)
        {
            ShowOK();

            ImageCostType.sprite = spriteGem[0];
            ImageCostType.Show();
            TextCost.text = AppUtility.ChangeThousandsSeparator(costValue);
            TextTitle.text = "Get Coins?";
            ImageIcon.sprite = spriteCoin[num];
            ImageIcon.SetNativeSize();
            ImageIcon.Show();
            TextValue.text = AppUtility.ChangeThousandsSeparator(value);
            TextValue.Show();
            TextInformation.Hide();
            Open();
        }

        /// <summary>
        /// Gems are priced in money, so the cost icon is hidden and the float is written with its
        /// default formatting, e.g. 4.99 gives "USD 4.99".
        /// </summary>
        public void SetGem(int num, int value, float costValue)
        {
            ShowOK();

            ImageCostType.Hide();
            TextCost.text = $"USD {costValue}";
            TextTitle.text = "Get Gems?";
            ImageIcon.sprite = spriteGem[num];
            ImageIcon.SetNativeSize();
            ImageIcon.Show();
            TextValue.text = AppUtility.ChangeThousandsSeparator(value);
            TextValue.Show();
            TextInformation.Hide();
            Open();
        }

        /// <summary>
        /// Only visibility, title and opening change here. The icon sprite, cost text and cost icon
        /// keep whatever an earlier call set.
        /// </summary>
        public void SetIcon(int num)
        {
            ShowOK();

            ImageIcon.Show();
            TextTitle.text = "Get?";
            TextInformation.Show();
            TextValue.Hide();
            Open();
        }

        /// <summary>
        /// The OK button is hidden for a tooltip, so closing has to come from somewhere other than
        /// the OK button.
        /// </summary>
        public void SetPropTooltip(PropEnum propEnum, DRProp drProp)
        {
            HideButtons();

            ImageIcon.Show();
            var name = drProp.KeyName.Localized();
            var info = drProp.KeyInfo.Localized();
            TextTitle.text = name;
            TextInformation.text = info;
            TextInformation.Show();
            TextValue.Hide();
            ImageIcon.sprite = GameRoot.Prop.GetPropSprite(propEnum);
            ImageIcon.SetNativeSize();
            Open();
        }

        public void SetEquipTooltip(EquipStat equipStat, DREquip drEquip)
        {
            HideButtons();

            ImageIcon.Show();
            var name = drEquip.KeyName.Localized();
            var info = drEquip.KeyInfo.Localized();
            TextTitle.text = name;
            TextInformation.text = info;
            TextInformation.Show();
            TextValue.Hide();
            ImageIcon.sprite = GameRoot.Equip.GetEquipSprite(equipStat);
            ImageIcon.SetNativeSize();
            Open();
        }

        private void ShowOK()
        {
            ButtonOK.Show();
        }

        private void HideButtons()
        {
            ButtonOK.Hide();
        }

        public void SetPropBuy(Sprite sprite, CostType costType, PropItemData propItemData)
        {
            ShowOK();

            // Only Coin and Gem set the sprite and cost text. Any other value keeps the ones from
            // the previous use.
            switch (costType)
            {
                case CostType.Coin:
                    ImageCostType.sprite = spriteCoin[0];
                    TextCost.text = AppUtility.ChangeThousandsSeparator(propItemData.CostCoin);
                    break;
                case CostType.Gem:
                    ImageCostType.sprite = spriteGem[0];
                    TextCost.text = AppUtility.ChangeThousandsSeparator(propItemData.CostGem);
                    break;
            }
            // SetGem hides the cost sprite, so it is shown again here.
            ImageCostType.Show();

            string name;
            string info;
            // IsProp decides whether the prop record or the equipment record supplies the name and
            // description.
            if (propItemData.IsProp)
            {
                name = propItemData.DRProp.KeyName.Localized();
                info = propItemData.DRProp.KeyInfo.Localized();
            }
            else
            {
                name = propItemData.DREquip.KeyName.Localized();
                info = propItemData.DREquip.KeyInfo.Localized();
            }

            TextTitle.text = "Get? " + name;
            TextInformation.text = info;
            TextInformation.Show();
            TextValue.Hide();
            ImageIcon.sprite = sprite;
            ImageIcon.SetNativeSize();
            ImageIcon.Show();
            Open();
        }

        public void SetBallBuy(Sprite sprite, BallSkinData ballSkinData)
        {
            ShowOK();

            // The enum picks only the cost icon. The cost text always comes from the single Cost
            // field.
            switch (ballSkinData.CostType)
            {
                case CostType.Coin:
                    ImageCostType.sprite = spriteCoin[0];
                    break;
                case CostType.Gem:
                    ImageCostType.sprite = spriteGem[0];
                    break;
            }
            ImageCostType.Show();

            TextCost.text = AppUtility.ChangeThousandsSeparator(ballSkinData.Cost);

            string name;
            string info;
            // IsBall decides whether the ball record or the board record supplies the name and
            // description.
            if (ballSkinData.IsBall)
            {
                name = ballSkinData.DrBall.KeyName.Localized();
                info = ballSkinData.DrBall.KeyInfo.Localized();
            }
            else
            {
                name = ballSkinData.DrBoard.KeyName.Localized();
                info = ballSkinData.DrBoard.KeyInfo.Localized();
            }

            TextTitle.text = "Get? " + name;
            TextInformation.text = info;
            TextInformation.Show();
            TextValue.Hide();
            ImageIcon.sprite = sprite;
            ImageIcon.SetNativeSize();
            ImageIcon.Show();
            Open();
        }

        public override void Close()
        {
            // The reset runs before the base close, so the next opening starts with OK bound only
            // to Click_Cancel.
            UIReset();
            base.Close();
        }

        /// <summary>
        /// This is the handler that UIReset binds to the OK button, so pressing OK closes the popup
        /// and resets it again.
        /// </summary>
        public void Click_Cancel()
        {
            Close();
        }
    }
}
