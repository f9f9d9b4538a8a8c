/*
 * One shop entry that stands for either a ball skin or a board skin, chosen by
 * BallSkinData.IsBall. Init stores the data, hides every state object, sets the localized name and
 * calls UpdateItem. UpdateItem reads the unlock state from GameData and shows either the select
 * button or the coin, gem or ad price. Select works with the HomeManager's panelBallSkin, which
 * keeps one selected item per kind, so the previous item is unselected. Coin and gem purchases go
 * through PopupBuy, whose OK button runs OnBuySuccess; ad purchases go through a rewarded video
 * that counts down adRemain until the skin unlocks.
 */
using App.Scripts.Custom.Common;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Localization;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom._1_Home
{
    public class PanelBallSkinItem : MonoBehaviour
    {
        /// <summary>
        /// UpdateItem puts one of these two sprites on objCost's Image so that the price button
        /// matches the currency.
        /// </summary>
        public Sprite ButtonCoinSprite;
        public Sprite ButtonGemSprite;
        
        /// <summary>
        /// Index 0 is shown for coin prices and index 1 for gem prices, so the array needs at least
        /// two entries.
        /// </summary>
        public GameObject[] costIcon;
        public TextMeshProUGUI textCost;
        public TextMeshProUGUI textName;
        public TextMeshProUGUI textAdsFree;

        /// <summary>
        /// Changed only by Select and UnSelect, which use it to ignore a repeated call.
        /// </summary>
        private bool isSelect;

        public GameObject selected;
        public GameObject select;
        public GameObject objCost;
        public GameObject objAds;

        public Image imageBall;
        public Image sliderAds;

        public BallSkinData BallSkinData;

        /// <summary>
        /// Set by UpdateItem only for locked items with an Ads price. ClickBuy's video callback
        /// reads this cached value and does not read GameData again.
        /// </summary>
        private int adRemain;


        /// <summary>
        /// All four state objects are hidden first, so UpdateItem only has to show the ones that
        /// apply.
        /// </summary>
        public void Init(BallSkinData ballSkinData)
        {
            BallSkinData = ballSkinData;
            
            selected.Hide();
            select.Hide();
            objCost.Hide();
            objAds.Hide();

            if (BallSkinData.IsBall)
            {
                textName.text = BallSkinData.DrBall.KeyName.Localized();
            }
            else
            {
                textName.text = BallSkinData.DrBoard.KeyName.Localized();
            }

            UpdateItem();
        }

        /// <summary>
        /// The localized name is read again each time the item becomes active, so the text follows
        /// the current localization without a new Init.
        /// </summary>
        private void OnEnable()
        {
            if (BallSkinData.IsBall)
            {
                textName.text = BallSkinData.DrBall.KeyName.Localized();
            }
            else
            {
                textName.text = BallSkinData.DrBoard.KeyName.Localized();
            }
        }

        /// <summary>
        /// IsUnlock is worked out again on every call and written back into BallSkinData, where
        /// ClickInfo reads it. Basic skins count as unlocked without asking GameData.
        /// </summary>
        private void UpdateItem()
        {
            // The cost text is set even for unlocked items, but it stays hidden along with
            // objCost.
            textCost.text = AppUtility.ChangeThousandsSeparator(BallSkinData.Cost);

            if (BallSkinData.IsBall)
            {
                BallSkinData.IsUnlock =
                    BallSkinData.BallEnum == BallEnum.Basic ||
                    GameData.IsBallUnlock((int)BallSkinData.BallEnum);
            }
            else
            {
                BallSkinData.IsUnlock =
                    BallSkinData.BoardId == BoardId.Basic ||
                    GameData.IsBoardUnlock((int)BallSkinData.BoardId);
            }

            // An unlocked item only shows select. Hiding objCost and objAds is left to Init or the
            // unlock methods.
            if (BallSkinData.IsUnlock)
            {
                select.Show();
            }
            else
            {
                // Every icon is hidden first, so only the one for the current currency stays
                // visible.
                foreach (GameObject icon in costIcon)
                {
                    icon.Hide();
                }

                switch (BallSkinData.CostType)
                {
                    case CostType.Coin:
                        costIcon[0].Show();
                        objCost.GetComponent<Image>().sprite = ButtonCoinSprite;
                        objCost.Show();
                        break;
                    case CostType.Gem:
                        costIcon[1].Show();
                        objCost.GetComponent<Image>().sprite = ButtonGemSprite;
                        objCost.Show();
                        break;
                    // Example: an adRemain of 2 fills the slider to 2/3f (about 0.67) and the
                    // label reads "2/3".
                    case CostType.Ads:
                        if (BallSkinData.IsBall)
                        {
                            adRemain = GameData.GetBallAdRemain((int)BallSkinData.BallEnum);
                        }
                        else
                        {
                            adRemain = GameData.GetBoardAdRemain((int)BallSkinData.BoardId);
                        }

                        sliderAds.fillAmount = adRemain / 3f;
                        textAdsFree.text = $"FREE\n<color=#FFFFFF><size=20>{adRemain}/3</size></color>";
                        objAds.Show();
                        break;
                }
            }
        }

        /// <summary>
        /// Reached only through another item's Select, using the reference the panel stores.
        /// </summary>
        private void UnSelect()
        {
            if (!isSelect) return;

            isSelect = false;

            selected.Hide();
            select.Show();
        }

        /// <summary>
        /// Only one item per kind is selected at a time: balls use SelectedBallItem and boards use
        /// SelectedBoardItem.
        /// </summary>
        public void Select()
        {
            if (isSelect) return;

            isSelect = true;

            var homeManager = MonoSingleton<HomeManager>.Instance;
            
            if (BallSkinData.IsBall)
            {
                // The previous holder is unselected before this item takes its place, so its
                // selected marker goes away.
                if (homeManager.panelBallSkin.SelectedBallItem != null)
                {
                    homeManager.panelBallSkin.SelectedBallItem.UnSelect();
                }

                homeManager.panelBallSkin.SelectedBallItem = this;
            }
            else
            {
                if (homeManager.panelBallSkin.SelectedBoardItem != null)
                {
                    homeManager.panelBallSkin.SelectedBoardItem.UnSelect();
                }

                homeManager.panelBallSkin.SelectedBoardItem = this;
            }

            selected.Show();
            select.Hide();
        }

        /// <summary>
        /// The popup and its ButtonSelect are shared by all items. Removing the listeners first
        /// leaves the button acting only for this item, or hidden if the item is locked.
        /// </summary>
        public void ClickInfo()
        {
            var popupBallStat = MonoSingleton<HomeManager>.Instance.PopupBallStat;
            
            popupBallStat.ShowBallStat(BallSkinData);
            
            if (BallSkinData.IsUnlock)
            {
                popupBallStat.ButtonSelect.onClick.RemoveAllListeners();
                // Equipping marks this item selected in the panel, saves its id as
                // GameData.SelectBallId or SelectBoardId, plays the equip sound and closes the
                // popup.
                popupBallStat.ButtonSelect.onClick.AddListener(() =>
                {
                    Select();

                    if (BallSkinData.IsBall)
                    {
                        GameData.SelectBallId = (int)BallSkinData.BallEnum;
                    }
                    else
                    {
                        GameData.SelectBoardId = (int)BallSkinData.BoardId;
                    }

                    GameRoot.Audio.PlayEffect(SoundList.sound_skin_btn_equip);
                    
                    popupBallStat.Close();
                });
                popupBallStat.ButtonSelect.Show();
            }
            else
            {
                popupBallStat.ButtonSelect.onClick.RemoveAllListeners();
                popupBallStat.ButtonSelect.Hide();
            }
        }
        
        /// <summary>
        /// For coin and gem prices, only the balance is checked here. The cost is taken off later
        /// in OnBuySuccess, after the popup's OK is pressed.
        /// </summary>
        public void ClickBuy()
        {
            var homeManager = MonoSingleton<HomeManager>.Instance;

            switch (BallSkinData.CostType)
            {
                case CostType.Coin:
                    if (GameData.Coin >= BallSkinData.Cost)
                    {
                        homeManager.PopupBuy.ButtonOK.onClick.AddListener(OnBuySuccess);
                        homeManager.PopupBuy.SetBallBuy(imageBall.sprite, BallSkinData);
                    }
                    else
                    {
                        CommonUI.Instance.SetToast("Toast.NotEnoughCoin");
                        
                        GameRoot.Audio.PlayEffect(SoundList.sound_common_sfx_error);
                    }
                    break;
                case CostType.Gem:
                    if (GameData.Gem >= BallSkinData.Cost)
                    {
                        homeManager.PopupBuy.ButtonOK.onClick.AddListener(OnBuySuccess);
                        homeManager.PopupBuy.SetBallBuy(imageBall.sprite, BallSkinData);
                    }
                    else
                    {
                        CommonUI.Instance.SetToast("Toast.NotEnoughGem");
                        
                        GameRoot.Audio.PlayEffect(SoundList.sound_common_sfx_error);
                    }
                    break;
                case CostType.Ads:
                    // The callback uses adRemain as it was at the last UpdateItem. With 1 left, 1
                    // - 1 = 0, so the skin unlocks. With 3 left, 2 is saved and the slider then
                    // shows 2/3.
                    GameRoot.Advertisement.ShowRewardedVideo(() =>
                    {
                        if (adRemain - 1 <= 0)
                        {
                            if (BallSkinData.IsBall)
                            {
                                BallUnlockByID();
                            }
                            else
                            {
                                BoardUnlockByID();
                            }

                            GameRoot.Audio.PlayEffect(SoundList.sound_common_sfx_get_skinmp3);
                        }
                        else
                        {
                            if (BallSkinData.IsBall)
                            {
                                GameData.SetBallAdRemain((int)BallSkinData.BallEnum, adRemain - 1);
                            }
                            else
                            {
                                GameData.SetBoardAdRemain((int)BallSkinData.BoardId, adRemain - 1);
                            }
                        }

                        // The item is rebuilt from GameData, so it shows either the new remaining
                        // count or the unlocked state.
                        UpdateItem();
                    });
                    break;
            }
        }

        /// <summary>
        /// Only Coin and Gem take a balance off and refresh the wealth display. Any other cost type
        /// goes straight to the sound and the unlock.
        /// </summary>
        private void OnBuySuccess()
        {
            switch (BallSkinData.CostType)
            {
                case CostType.Coin:
                    GameData.Coin -= BallSkinData.Cost;
                    CommonUI.Instance.UIWealth.SetCoin();
                    break;
                case CostType.Gem:
                    GameData.Gem -= BallSkinData.Cost;
                    CommonUI.Instance.UIWealth.SetGem();
                    break;
            }
            
            GameRoot.Audio.PlayEffect(SoundList.sound_common_sfx_get_skinmp3);

            if (BallSkinData.IsBall)
            {
                BallUnlockByID();
            }
            else
            {
                BoardUnlockByID();
            }
            
            UpdateItem();
        }

        /// <summary>
        /// The unlock is saved and the price UI is swapped for select straight away, without
        /// waiting for UpdateItem.
        /// </summary>
        private void BallUnlockByID()
        {
            GameData.UnlockBall((int)BallSkinData.BallEnum);

            select.Show();
            objCost.Hide();
            objAds.Hide();
        }

        /// <summary>
        /// This is the board version of BallUnlockByID: it saves the board id as unlocked and
        /// changes the visuals in the same way.
        /// </summary>
        private void BoardUnlockByID()
        {
            GameData.UnlockBoard((int)BallSkinData.BoardId);

            select.Show();
            objCost.Hide();
            objAds.Hide();
        }
    }
}
