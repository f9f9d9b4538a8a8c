/*
 * Runs the result screen shown after a round of play. Awake saves game data and takes the round's
 * score and the previous best score before anything else runs. Start lays out the win or loss
 * view, hides the buttons and starts ShowResultCo, which counts the score up, plays the new-best
 * sequence, computes experience and coin from config multipliers, and on a win records the rewards
 * and animates the experience bar. Rewards is filled by ShowResultCo and read by ClaimReward,
 * which the Claim buttons call before firing a change to the Home scene.
 */
#region

using System;
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Popup;
using App.Scripts.Custom.Manager.Level.Edit;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

#endregion

namespace App.Scripts.Custom._4_Result
{
    public class ResultManager : MonoSingleton<ResultManager>
    {
        /// <summary>
        /// 獲得星星數量顯示區域
        /// </summary>
        [Space(10)]
        [SerializeField]
        private Transform StarSlot;

        /// <summary>
        /// 獎勵道具存放區域
        /// </summary>
        [SerializeField]
        private Transform RewardParent;

        /// <summary>
        /// 獎勵道具Prefab
        /// </summary>
        [Space(10)]
        [SerializeField]
        private RewardItem RewardItemPrefab;

        #region Level

        /// <summary>
        /// 當前角色的等級
        /// </summary>
        [Space(10)]
        [SerializeField]
        private TextMeshProUGUI TextLevel;

        /// <summary>
        /// 當次遊戲所獲得的經驗值
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI TextDeltaExp;

        /// <summary>
        /// 當前角色的經驗值
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI TextExpCur;

        /// <summary>
        /// 當前角色升級所需的經驗值
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI TextExpMax;

        /// <summary>
        /// 經驗值進度條
        /// </summary>
        [SerializeField]
        private Slider SliderExp;

        #endregion

        #region Ribbon

        /// <summary>
        /// 遊戲通關標題
        /// </summary>
        [Space(10)]
        [SerializeField]
        private GameObject RibbonClear;

        /// <summary>
        /// 遊戲失敗標題
        /// </summary>
        [SerializeField]
        private GameObject RibbonFail;

        #endregion

        #region Reward

        /// <summary>
        /// 獎勵區域
        /// </summary>
        [SerializeField]
        private GameObject Reward;

        /// <summary>
        /// 當次遊戲所獲得的分數
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI TextScore;

        #endregion

        #region Action

        /// <summary>
        /// 領取獎勵按鈕
        /// </summary>
        [SerializeField]
        private GameObject ButtonClaim;

        /// <summary>
        /// 觀看廣告領取雙倍獎勵按鈕
        /// </summary>
        [SerializeField]
        private GameObject ButtonClaimX2;

        /// <summary>
        /// 返回按鈕
        /// </summary>
        [SerializeField]
        private GameObject ButtonReturn;

        #endregion

        /// <summary>
        /// 獎勵字典
        /// </summary>
        [Space(10)]
        [SerializeField]
        private RewardDictionary RewardDictionary;

        /// <summary>
        /// 分數
        /// </summary>
        private int Score { get; set; }

        /// <summary>
        /// 獲得的星星數量顯示區域
        /// </summary>
        private GameObject[] Stars;

        /// <summary>
        /// 參加此局遊戲獎勵列表
        /// </summary>
        private Dictionary<RewardType, int> Rewards = new Dictionary<RewardType, int>();

        /// <summary>
        /// 最高分數
        /// </summary>
        private int BestScore;

        private void Awake()
        {
            // One entry per child of StarSlot, in child order, so SetStarCount can light the first
            // N stars by index.
            Stars = new GameObject[StarSlot.childCount];
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i] = StarSlot.GetChild(i).gameObject;
            }

            //Level
            GameData.SaveData(); // 存檔
            // Read before the round's score is written, so the comparison in ShowResultCo is
            // against the best from earlier rounds.
            BestScore = GameData.BestScore;
            // Score starts at the final value here; ShowResultCo tweens it from this same value,
            // so the count-up effectively begins at the final score.
            int score = PlayManager.Instance.Score;
            GameData.Score = score;
            Score = score;
        }

        private void Start()
        {
            // Layout runs first so the ribbon, stars and level texts are set before the result
            // coroutine starts writing into them.
            if (PlayManager.Instance.IsResultSucceed) SetData();
            else SetFailureData();

            // All three buttons start hidden; a failure re-shows Return below, and a win the claim
            // buttons once ShowResultCo has recorded the rewards, each scaled from zero.
            ButtonClaim.Hide();
            ButtonClaimX2.Hide();
            ButtonReturn.Hide();
            PlayManager.Instance.CommonUI.UIWealth.Hide();
            GameRoot.Audio.PlayEffect(SoundList.sound_gameover_sfx_default);
            Timing.RunCoroutine(ShowResultCo());

            // Failure buttons are shown right away; success buttons wait until ShowResultCo has
            // recorded the rewards they claim.
            if (!PlayManager.Instance.IsResultSucceed)
                ShowFailureButtons();
            SetADs();
        }

        private void ShowSuccessButtons()
        {
            ButtonClaim.transform.localScale = Vector3.zero;
            ButtonClaimX2.transform.localScale = Vector3.zero;

            ButtonClaim.Show();
            ButtonClaimX2.Show();
            
            // The one-second delay lets the rewards and experience bar play before the buttons grow
            // in; the buttons are live as soon as they are shown, even at scale zero.
            ButtonClaim.transform.DOScale(1f, 0.5f).SetDelay(1f).SetEase(Ease.OutCubic);
            ButtonClaimX2.transform.DOScale(1f, 0.5f).SetDelay(1f).SetEase(Ease.OutCubic);
            ButtonReturn.Hide();
        }

        private void ShowFailureButtons()
        {
            ButtonReturn.transform.localScale = Vector3.zero;
            
            ButtonReturn.Show();
            ButtonReturn.transform.DOScale(1f, 0.5f).SetDelay(1f).SetEase(Ease.OutCubic);
            ButtonClaim.Hide();
            ButtonClaimX2.Hide();
        }

        /// <summary>
        /// Scores, the new-best check and rewards run in sequence because each stage waits on
        /// frames or seconds before the next one starts.
        /// </summary>
        private IEnumerator<float> ShowResultCo()
        {
            float time = 0.5f;
            int playScore = PlayManager.Instance.Score;
            // The tween only changes Score; the loop below copies it into the label each frame for
            // the 0.5 seconds it runs.
            DOTween.To(() => Score, x => Score = x, playScore, time).SetEase(Ease.Linear);

            GameRoot.Audio.PlayEffectLoop(SoundList.sound_result_sfx_score);
            while (time > 0)
            {
                time -= Time.deltaTime;
                TextScore.text = AppUtility.ChangeThousandsSeparator(Score);
                yield return Timing.WaitForOneFrame;
            }

            // The loop can end a frame before the tween lands, so the exact final score is written
            // once more.
            TextScore.text = AppUtility.ChangeThousandsSeparator(playScore);
            // Strictly greater, so tying the previous best plays no new-best sequence and leaves
            // the saved best unchanged.
            if (playScore > BestScore)
            {
                GameRoot.Audio.PlayEffectLoop(SoundList.sound_result_sfx_score);

                PlayManager.Instance.CameraSoundLoop();

                time = 0.5f;

                GameRoot.Audio.PlayEffect(SoundList.sound_gameover_sfx_newhighscore);
                yield return Timing.WaitForSeconds(0.2f);

                // BestScore is counted toward the new score over 0.5 seconds, starting 0.2 seconds
                // after the high-score sound.
                DOTween.To(() => BestScore, x => BestScore = x, playScore, time)
                    .SetEase(Ease.Linear);
                while (time > 0)
                {
                    time -= Time.deltaTime;
                    yield return Timing.WaitForOneFrame;
                }

                // Score equals the round's score at this point, so that value becomes the saved
                // best.
                GameData.BestScore = Score;
            }

            GameRoot.Audio.StopEffectLoop();

            // With no bricks broken no rewards are computed or recorded, and neither claim button
            // is shown.
            if (PlayManager.Instance.CountBreakBrick > 0)
            {
                float scoreMagnification = GameRoot.Config.GetFloat("ExpScore");
                float luckyMagnification = GameRoot.Config.GetFloat("ExpLucky");
                float allClearMagnification = GameRoot.Config.GetFloat("ExpAllClear");
                float constantMagnification = GameRoot.Config.GetFloat("ExpConstant");

                float coinScoreMagnification = GameRoot.Config.GetFloat("CoinScore");
                float coinLuckyMagnification = GameRoot.Config.GetFloat("CoinLucky");
                float coinAllClearMagnification = GameRoot.Config.GetFloat("CoinAllClear");
                float coinConstantMagnification = GameRoot.Config.GetFloat("CoinConstant");

                float score = PlayManager.Instance.Score;
                float countLuckyBonus = PlayManager.Instance.CountLuckyBonus;
                float countAllClear = PlayManager.Instance.CountAllClear;

                // Each total is a weighted sum cut toward zero by the int cast; for example
                // multipliers 0.1, 5, 20 and 10 with score 1234, two lucky bonuses and one
                // all-clear give 123.4 + 10 + 20 + 10 = 163.4, so 163.
                int exp = (int)(scoreMagnification * score +
                                luckyMagnification * countLuckyBonus +
                                allClearMagnification * countAllClear +
                                constantMagnification);

                int coin = (int)(coinScoreMagnification * score +
                                 coinLuckyMagnification * countLuckyBonus +
                                 coinAllClearMagnification * countAllClear +
                                 coinConstantMagnification);

                // Clearing first keeps Rewards limited to this round, so ClaimReward credits only
                // what was set below; a lost round leaves it empty.
                Rewards.Clear();
                if (PlayManager.Instance.IsResultSucceed)
                {
                    // Energy and coin are only recorded here; they reach saved data when a Claim
                    // button calls ClaimReward, shown from now on. Experience is applied at once by
                    // AddExp.
                    SetRewardEnergy(1);
                    // Energy is a fixed 1 and coin is the computed value; each call also adds one
                    // RewardItem under RewardParent.
                    SetRewardCoin(coin);
                    ShowSuccessButtons();
                    // The coroutine ends only when the experience animation has finished.
                    yield return Timing.WaitUntilDone(AddExp(exp));
                }
            }
        }

        /// <summary>
        /// Unless ads are removed, shows an interstitial when a roll in 0..99 is below 10, so 10 of
        /// 100 outcomes, about one result screen in ten.
        /// </summary>
        private static void SetADs()
        {
            if (GameRoot.Advertisement.IsAdRemoved) return;

            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < 10)
            {
                GameRoot.Advertisement.ShowInterstitialAd();
            }
        }

        #region SetData

        public void SetData()
        {
            // The star count comes from the round's score; it must not exceed the number of
            // StarSlot children, or SetStarCount indexes past Stars.
            int starCount = GameRoot.Level.GetStar(PlayManager.Instance.Score);
            SetStarCount(starCount);

            Reward.Show();
            RibbonClear.Show();
            RibbonFail.Hide();

            // The ribbon starts at scale zero and grows to full size in 0.35 seconds with an
            // overshooting ease.
            RibbonClear.transform.LocalScale(0);
            RibbonClear.transform.DOScale(1, 0.35f).SetEase(Ease.OutBack);

            //設定等級
            TextLevel.text = GameData.PlayerLevel.ToString();

            //設定經驗值
            TextExpCur.text = GameData.PlayerExp.ToString("F0");
            TextExpMax.text = GameData.PlayerMaxExp.ToString("F0");
        }

        public void SetFailureData()
        {
            SetStarCount(0);

            Reward.Hide();
            RibbonClear.Hide();
            RibbonFail.Show();

            RibbonFail.transform.LocalScale(0);
            RibbonFail.transform.DOScale(1, 0.35f).SetEase(Ease.OutBack);

            //設定等級
            TextLevel.text = GameData.PlayerLevel.ToString();

            //設定經驗值
            TextExpCur.text = GameData.PlayerExp.ToString("F0");
            TextExpMax.text = GameData.PlayerMaxExp.ToString("F0");

            // A loss shows no experience gain; the score label set below is rewritten by
            // ShowResultCo as it counts.
            TextDeltaExp.text = "";

            //設定分數
            TextScore.text = Score.ToString();
        }

        /// <summary>
        /// AddExp has already applied exp to GameData, so this coroutine works back from the
        /// current values to show the gain, and isExpAnim stays true until the last tween
        /// completes.
        /// </summary>
        private IEnumerator<float> ExpAnimCo(int exp, bool isLevelUp)
        {
            bool isExpAnim = true;
            int playerExp = (int)GameData.PlayerExp;

            if (!isLevelUp)
            {
                // Without a level-up the pre-gain value is the current experience minus exp, and
                // the bar and number move from there over one second.
                int preExp = (int)GameData.PlayerExp - exp;

                DOTween.To(() => preExp, x => playerExp = x, playerExp, 1)
                    .SetEase(Ease.OutCubic)
                    .OnComplete(() => isExpAnim = false);

                SliderExp.value = (preExp) / GameData.PlayerMaxExp;
                SliderExp.DOValue(playerExp / GameData.PlayerMaxExp, 1);
            }
            else
            {
                TextLevel.text = AppUtility.ChangeThousandsSeparator(GameData.PlayerLevel - 1);
                int levelUpExp = (int)GameData.GetMaxExp(GameData.PlayerLevel - 1);
                // The pre-gain amount is rebuilt as the previous level's max plus the current
                // experience minus the gain; for example max 100, current 30 and gain 50 give 80,
                // so the bar starts at 0.8.
                int preExp = levelUpExp + (int)GameData.PlayerExp - exp;
                int preExp2 = 0;
                int nextExp2 = (int)GameData.PlayerExp;
                playerExp = 0;
                // r and duration2 split the one second by how much of the gain falls before and
                // after the level-up; in the example above r = 20 / 50 = 0.4 and duration2 = 30 /
                // 50 = 0.6.
                float r = (exp - GameData.PlayerExp) / exp;
                float duration2 = GameData.PlayerExp / exp;

                // The first tween fills the old level to its max; its OnComplete resets the bar,
                // shows the new level and starts the second tween from zero.
                DOTween.To(() => preExp, x => playerExp = x, levelUpExp, r)
                    .SetEase(Ease.OutCubic)
                    .OnComplete(() =>
                    {
                        SliderExp.value = 0;
                        SliderExp.DOValue(nextExp2 / GameData.PlayerMaxExp, duration2);
                        TextLevel.text = AppUtility.ChangeThousandsSeparator(GameData.PlayerLevel);
                        DOTween.To(() => preExp2, x => playerExp = x, nextExp2, duration2)
                            .SetEase(Ease.OutCubic)
                            .OnComplete(() => isExpAnim = false);
                    });

                SliderExp.value = preExp * 1.0f / levelUpExp;
                SliderExp.DOValue(1, r);
            }

            // The label follows playerExp each frame until the final tween's OnComplete clears the
            // flag, then a 0.2 second pause ends the coroutine.
            while (isExpAnim)
            {
                TextExpCur.text = AppUtility.ChangeThousandsSeparator(playerExp);
                yield return Timing.WaitForOneFrame;
            }

            yield return Timing.WaitForSeconds(0.2f);
        }

        /// <summary>
        /// Hides every star first, so a lower count never leaves stars lit from an earlier call.
        /// </summary>
        private void SetStarCount(int starCount)
        {
            foreach (GameObject star in Stars)
            {
                star.Hide();
            }

            for (int curStar = 0; curStar < starCount; curStar++)
            {
                Stars[curStar].Show();
            }
        }

        public void ClickClaim()
        {
            ClaimReward();
            GameRoot.Audio.PlayEffect(SoundList.sound_common_btn_in);
            PlayManager.Instance.IsPlayToHome = true;
            // Rewards are credited before the scene change is fired, so the Home scene is entered
            // with the updated values.
            ChangeSceneEventArgs.Acquire(SceneType.Home).Fire();
        }

        public void ClickClaimX2()
        {
            void OnReceived()
            {
                ClaimReward(true);
                GameRoot.Audio.PlayEffect(SoundList.sound_common_btn_in);
                PlayManager.Instance.IsPlayToHome = true;
                ChangeSceneEventArgs.Acquire(SceneType.Home).Fire();
            }

            // Rewards are claimed only from the rewarded-video callback; until it runs nothing is
            // credited and the scene stays.
            GameRoot.Advertisement.ShowRewardedVideo(OnReceived, null);
        }

        public void ClickReturn()
        {
            GameRoot.Audio.PlayEffect(SoundList.sound_common_btn_in);
            PlayManager.Instance.IsPlayToHome = true;
            ChangeSceneEventArgs.Acquire(SceneType.Home).Fire();
        }

        #endregion

        /// <summary>
        ///  增加經驗值
        /// </summary>
        private IEnumerator<float> AddExp(int exp)
        {
            // The gain text is set before GameData changes, then the animation runs from the
            // already updated values.
            TextDeltaExp.text = $"+{exp} Exp";
            GameData.AddExp(exp, out bool isLevelUp);
            yield return Timing.WaitUntilDone(ExpAnimCo(exp, isLevelUp));
        }

        /// <summary>
        /// 設定獎勵-金幣
        /// </summary>
        /// <param name="value">數值</param>
        private void SetRewardCoin(int value = 0)
        {
            this.Rewards[RewardType.Coin] = value;

            RewardItem item = Instantiate(RewardItemPrefab, this.RewardParent);
            item.SetReward(this.RewardDictionary[RewardType.Coin], value);
            item.Show();
        }

        /// <summary>
        /// 設定獎勵-體力
        /// </summary>
        /// <param name="value">數值</param>
        private void SetRewardEnergy(int value = 0)
        {
            this.Rewards[RewardType.Energy] = value;

            RewardItem item = Instantiate(RewardItemPrefab, this.RewardParent);
            item.SetReward(this.RewardDictionary[RewardType.Energy], value);
            item.Show();
        }

        /// <summary>
        /// Credits each recorded reward to GameData, doubling every value after a watched ad; for
        /// example a coin reward of 163 becomes 326 and energy 1 becomes 2.
        /// </summary>
        private void ClaimReward(bool hasWatchedAd = false)
        {
            foreach (var kvp in Rewards)
            {
                var rewardType = kvp.Key;
                int rewardValue = hasWatchedAd ? kvp.Value * 2 : kvp.Value;

                switch (rewardType)
                {
                    // Experience, prop and equip entries credit nothing here; experience is
                    // applied through AddExp instead.
                    case RewardType.Experience:
                        break;
                    case RewardType.Coin:
                        GameData.Coin += rewardValue;
                        break;
                    case RewardType.Gem:
                        GameData.Gem += rewardValue;
                        break;
                    case RewardType.Prop:
                        break;
                    case RewardType.Equip:
                        break;
                    case RewardType.Energy:
                        GameData.Energy += rewardValue;
                        break;
                    default:
                        // Any RewardType outside the listed cases throws, which stops the claim
                        // before the scene change.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Stops the camera sound loop that the new-best sequence may have started in
            // ShowResultCo.
            PlayManager.Instance.StopCameraSoundLoop();
        }
    }
}
