/*
 * Fills a popup with the name, description and icon of a ball or board skin and, for unlocked
 * skins, with rows for upgrading its stats. ShowBallStat uses the skin data to choose the ball or
 * board branch. It calls the matching SetStat methods to write current values and costs, shows
 * only those rows, then opens the popup through the base class. Each SetStat method rebinds its
 * add button so that a click runs the stat manager's check, then checks the coin balance, then
 * raises the stat by a configured step and charges coins. Whenever the popup is enabled, its
 * layouts are rebuilt one per frame.
 */
using App.Scripts.Custom._1_Home;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Localization;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Statistic;
using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom.Common.Popup
{
    public class PopupBallStat : PopupBase
    {
        public Image ImageIcon;
        public TextMeshProUGUI TextTitle;
        public TextMeshProUGUI TextValue;
        public TextMeshProUGUI TextInformation;
        public UI.ButtonBase ButtonSelect;

        /// <summary>
        /// Layouts that Refresh rebuilds in array order, one per frame.
        /// </summary>
        public ContentSizeFitter[] ContentSizeFitters;

        /// <summary>
        /// Each stat row has a root object shown or hidden by ShowBallStat, a value text, a cost
        /// text and an add button.
        /// </summary>
        [Space(20)]
        [SerializeField] private GameObject StatDamage;

        [SerializeField] private TextMeshProUGUI DamageTextStat;
        [SerializeField] private TextMeshProUGUI DamageTextStatExpCost;
        [SerializeField] private UI.ButtonBase DamageButtonStatAdd;

        [Space(20)]
        [SerializeField] private GameObject StatSize;

        [SerializeField] private TextMeshProUGUI SizeTextStat;
        [SerializeField] private TextMeshProUGUI SizeTextStatExpCost;
        [SerializeField] private UI.ButtonBase SizeButtonStatAdd;

        [Space(20)]
        [SerializeField] private GameObject StatCritical;

        [SerializeField] private TextMeshProUGUI CriticalTextStat;
        [SerializeField] private TextMeshProUGUI CriticalTextStatExpCost;
        [SerializeField] private UI.ButtonBase CriticalButtonStatAdd;

        [Space(20)]
        [SerializeField] private GameObject StatWidth;

        [SerializeField] private TextMeshProUGUI WidthTextStat;
        [SerializeField] private TextMeshProUGUI WidthTextStatExpCost;
        [SerializeField] private UI.ButtonBase WidthButtonStatAdd;

        [Space(20)]
        [SerializeField] private GameObject StatAccuracy;

        [SerializeField] private TextMeshProUGUI AccuracyTextStat;
        [SerializeField] private TextMeshProUGUI AccuracyTextStatExpCost;
        [SerializeField] private UI.ButtonBase AccuracyButtonStatAdd;

        /// <summary>
        /// Runs on every enable, including the Show call made by Open, so layouts are rebuilt each
        /// time the popup appears.
        /// </summary>
        private void OnEnable()
        {
            MEC.Timing.RunCoroutine(Refresh());
        }

        private System.Collections.Generic.IEnumerator<float> Refresh()
        {
            // Each fitter's RectTransform is rebuilt, then the coroutine waits a frame, so N
            // fitters take N frames; an empty array does nothing.
            foreach (ContentSizeFitter fitter in ContentSizeFitters)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(fitter.GetComponent<RectTransform>());
                yield return Timing.WaitForOneFrame;
            }
        }

        /// <summary>
        /// Fills every text, icon and row for the skin before calling Open, so the popup's content
        /// is ready when it appears.
        /// </summary>
        public void ShowBallStat(BallSkinData skinData)
        {
            string name;
            string information;
            Sprite sprite;

            // Ball skins read BallEnum and DrBall; board skins read BoardId and DrBoard.
            if (skinData.IsBall)
            {
                BallEnum ballEnum = skinData.BallEnum;
                DRBall DR = skinData.DrBall;

                name = DR.KeyName.Localized();
                information = DR.KeyInfo.Localized();
                sprite = GameRoot.Ball.GetBallSkinSprite(ballEnum);

                // Unlocked balls show damage, size and critical; the board rows stay hidden in
                // this branch.
                if (skinData.IsUnlock)
                {
                    SetStatDamage(ballEnum);
                    SetStatSize(ballEnum);
                    SetStatCritical(ballEnum);

                    StatDamage.Show();
                    StatSize.Show();
                    StatCritical.Show();

                    StatWidth.Hide();
                    StatAccuracy.Hide();
                }
                else
                {
                    // Locked skins show no stat rows, only name, description and icon.
                    StatDamage.Hide();
                    StatSize.Hide();
                    StatCritical.Hide();
                    StatWidth.Hide();
                    StatAccuracy.Hide();
                }
            }
            else
            {
                BoardId boardId = skinData.BoardId;
                DRBoard DR = skinData.DrBoard;

                name = DR.KeyName.Localized();
                information = DR.KeyInfo.Localized();
                sprite = GameRoot.Board.GetBoardSkinSprite(boardId);

                // Unlocked boards show width and accuracy; the ball rows stay hidden.
                if (skinData.IsUnlock)
                {
                    SetStatWidth(boardId);
                    SetStatAccuracy(boardId);

                    StatDamage.Hide();
                    StatSize.Hide();
                    StatCritical.Hide();
                    StatWidth.Show();
                    StatAccuracy.Show();
                }
                else
                {
                    StatDamage.Hide();
                    StatSize.Hide();
                    StatCritical.Hide();
                    StatWidth.Hide();
                    StatAccuracy.Hide();
                }
            }

            ImageIcon.sprite = sprite;
            // Sizes the image to the sprite's own pixel size, so the icon size differs from skin
            // to skin.
            ImageIcon.SetNativeSize();

            TextTitle.text = name;
            TextInformation.text = information;

            // TextValue is always hidden by this method; the description text is shown in its
            // place.
            ImageIcon.Show();
            TextInformation.Show();
            TextValue.Hide();

            Open();
        }

        /// <summary>
        /// Reads the current damage, the step and the cost once, when the popup is filled; the step
        /// and cost stay fixed in the click handler until the popup is filled again. Example:
        /// damage 12, step 3, cost 100 and 250 coins; a click stores 15, shows "15" and leaves 150
        /// coins.
        /// </summary>
        private void SetStatDamage(BallEnum ballEnum)
        {
            float statDamage = GameRoot.Stat.GetBallStat((int)ballEnum, EquipStat.Damage);
            int deltaDamage = GameRoot.Config.GetInt("DeltaDamage");
            int statDamageCost = GameRoot.Config.GetInt("DeltaDamageCost");

            DamageTextStat.text = statDamage.ToString("F0");
            DamageTextStatExpCost.text = statDamageCost.ToString();

            // Clears the handler from an earlier skin; without this, one click would upgrade every
            // skin the popup had shown.
            DamageButtonStatAdd.onClick.RemoveAllListeners();
            DamageButtonStatAdd.onClick.AddListener(() =>
            {
                // Runs the stat check first, then the coin check; if either fails, a toast is
                // shown and neither the stat nor the coins change.
                if (GameRoot.Stat.CheckBallStat((int)ballEnum, EquipStat.Damage))
                {
                    if (GameData.Coin >= statDamageCost)
                    {
                        // Re-reads the stored value at click time instead of using the captured
                        // statDamage, so repeated clicks add on top of each other.
                        float value = GameRoot.Stat.GetBallStat((int)ballEnum, EquipStat.Damage);
                        GameRoot.Stat.UpdateBallStat((int)ballEnum, EquipStat.Damage, value + deltaDamage);
                        DamageTextStat.text = $"{value + deltaDamage:F0}";

                        // Coins are charged after the stat is written, and the shared coin display
                        // is refreshed to match.
                        GameData.Coin -= statDamageCost;
                        CommonUI.Instance.UIWealth.SetCoin();
                    }
                    else
                    {
                        CommonUI.Instance.SetToast("Toast.NotEnoughCoinToUpgrade", 1.5f);
                    }
                }
                else
                {
                    CommonUI.Instance.SetToast("Toast.CanNotUpgradeAnymore", 1.5f);
                }
            });
        }

        /// <summary>
        /// Works the same way as damage, with a float step and one decimal place. Example: 1.0 plus
        /// a step of 0.1 displays "1.1".
        /// </summary>
        private void SetStatSize(BallEnum ballEnum)
        {
            float statSize = GameRoot.Stat.GetBallStat((int)ballEnum, EquipStat.Size);
            float deltaSize = GameRoot.Config.GetFloat("DeltaSize");
            int statSizeCost = GameRoot.Config.GetInt("DeltaSizeCost");

            SizeTextStat.text = statSize.ToString("F1");
            SizeTextStatExpCost.text = statSizeCost.ToString();

            SizeButtonStatAdd.onClick.RemoveAllListeners();
            SizeButtonStatAdd.onClick.AddListener(() =>
            {
                if (GameRoot.Stat.CheckBallStat((int)ballEnum, EquipStat.Size))
                {
                    if (GameData.Coin >= statSizeCost)
                    {
                        float value = GameRoot.Stat.GetBallStat((int)ballEnum, EquipStat.Size);
                        GameRoot.Stat.UpdateBallStat((int)ballEnum, EquipStat.Size, value + deltaSize);
                        SizeTextStat.text = $"{value + deltaSize:F1}";

                        GameData.Coin -= statSizeCost;
                        CommonUI.Instance.UIWealth.SetCoin();
                    }
                    else
                    {
                        CommonUI.Instance.SetToast("Toast.NotEnoughCoinToUpgrade", 1.5f);
                    }
                }
                else
                {
                    CommonUI.Instance.SetToast("Toast.CanNotUpgradeAnymore", 1.5f);
                }
            });
        }

        /// <summary>
        /// Critical is shown as a whole percentage with format P0, so a stored 0.05 displays as 5
        /// percent and a step of 0.01 shows as 6 percent after a click.
        /// </summary>
        private void SetStatCritical(BallEnum ballEnum)
        {
            float statCritical = GameRoot.Stat.GetBallStat((int)ballEnum, EquipStat.Critical);
            float deltaCritical = GameRoot.Config.GetFloat("DeltaCritical");
            int statCriticalCost = GameRoot.Config.GetInt("DeltaCriticalCost");

            CriticalTextStat.text = statCritical.ToString("P0");
            CriticalTextStatExpCost.text = statCriticalCost.ToString();

            CriticalButtonStatAdd.onClick.RemoveAllListeners();
            CriticalButtonStatAdd.onClick.AddListener(() =>
            {
                if (GameRoot.Stat.CheckBallStat((int)ballEnum, EquipStat.Critical))
                {
                    if (GameData.Coin >= statCriticalCost)
                    {
                        float value = GameRoot.Stat.GetBallStat((int)ballEnum, EquipStat.Critical);
                        GameRoot.Stat.UpdateBallStat((int)ballEnum, EquipStat.Critical, value + deltaCritical);
                        CriticalTextStat.text = $"{value + deltaCritical:P0}";

                        GameData.Coin -= statCriticalCost;
                        CommonUI.Instance.UIWealth.SetCoin();
                    }
                    else
                    {
                        CommonUI.Instance.SetToast("Toast.NotEnoughCoinToUpgrade", 1.5f);
                    }
                }
                else
                {
                    CommonUI.Instance.SetToast("Toast.CanNotUpgradeAnymore", 1.5f);
                }
            });
        }

        /// <summary>
        /// A board stat, upgraded through CheckBoardStat, GetBoardStat and UpdateBoardStat with the
        /// boardId, and shown as a whole percentage like critical.
        /// </summary>
        private void SetStatWidth(BoardId boardId)
        {
            float statWidth = GameRoot.Stat.GetBoardStat((int)boardId, EquipStat.Width);
            float deltaWidth = GameRoot.Config.GetFloat("DeltaWidth");
            int statWidthCost = GameRoot.Config.GetInt("DeltaWidthCost");

            WidthTextStat.text = statWidth.ToString("P0");
            WidthTextStatExpCost.text = statWidthCost.ToString();

            WidthButtonStatAdd.onClick.RemoveAllListeners();
            WidthButtonStatAdd.onClick.AddListener(() =>
            {
                if (GameRoot.Stat.CheckBoardStat((int)boardId, EquipStat.Width))
                {
                    if (GameData.Coin >= statWidthCost)
                    {
                        float value = GameRoot.Stat.GetBoardStat((int)boardId, EquipStat.Width);
                        GameRoot.Stat.UpdateBoardStat((int)boardId, EquipStat.Width, value + deltaWidth);
                        WidthTextStat.text = $"{value + deltaWidth:P0}";

                        GameData.Coin -= statWidthCost;
                        CommonUI.Instance.UIWealth.SetCoin();
                    }
                    else
                    {
                        CommonUI.Instance.SetToast("Toast.NotEnoughCoinToUpgrade", 1.5f);
                    }
                }
                else
                {
                    CommonUI.Instance.SetToast("Toast.CanNotUpgradeAnymore", 1.5f);
                }
            });
        }

        /// <summary>
        /// A board stat shown with one decimal place. The check, coin test, update, charge order is
        /// the same as in the other rows.
        /// </summary>
        private void SetStatAccuracy(BoardId boardId)
        {
            float statAccuracy = GameRoot.Stat.GetBoardStat((int)boardId, EquipStat.Accuracy);
            float deltaAccuracy = GameRoot.Config.GetFloat("DeltaAccuracy");
            int statAccuracyCost = GameRoot.Config.GetInt("DeltaAccuracyCost");

            AccuracyTextStat.text = statAccuracy.ToString("F1");
            AccuracyTextStatExpCost.text = statAccuracyCost.ToString();

            AccuracyButtonStatAdd.onClick.RemoveAllListeners();
            AccuracyButtonStatAdd.onClick.AddListener(() =>
            {
                if (GameRoot.Stat.CheckBoardStat((int)boardId, EquipStat.Accuracy))
                {
                    if (GameData.Coin >= statAccuracyCost)
                    {
                        float value = GameRoot.Stat.GetBoardStat((int)boardId, EquipStat.Accuracy);
                        GameRoot.Stat.UpdateBoardStat((int)boardId, EquipStat.Accuracy, value + deltaAccuracy);
                        AccuracyTextStat.text = $"{value + deltaAccuracy:F1}";

                        GameData.Coin -= statAccuracyCost;
                        CommonUI.Instance.UIWealth.SetCoin();
                    }
                    else
                    {
                        CommonUI.Instance.SetToast("Toast.NotEnoughCoinToUpgrade", 1.5f);
                    }
                }
                else
                {
                    CommonUI.Instance.SetToast("Toast.CanNotUpgradeAnymore", 1.5f);
                }
            });
        }
    }
}
