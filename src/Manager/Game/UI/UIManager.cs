/*
 * Scene-level hub for the in-game UI. Start caches the canvas rect, resets the pause, continue and
 * combo popups, and shows either the infinite-mode bars or the score bar, depending on
 * GameManager.Mode. It spawns pooled prop countdown widgets and tracks them per prop entity, so
 * they can be extended or despawned later. It animates the score label after each AddScore,
 * forwards combo effects, and toggles the pause popup on Escape.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Combo;
using App.Scripts.Custom.Manager.Level;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Prop;
using App.scripts.Custom.Utility;
using App.Scripts.Custom.Utility;
using App.Scripts.Custom._2_Play.UI;
using App.Scripts.Utility;
using DG.Tweening;
using GameFramework.DataTable;
using MEC;
using TMPro;
using UnityEngine;
using Application = UnityEngine.Application;

namespace App.Scripts.Custom.Manager.Game.UI
{
    public class UIManager : MonoSingleton<UIManager>
    {
        public Transform UIBrickHealthParent;
        public Transform UIComboParent;
        public Canvas UICanvas;
        public RectTransform UICanvasRectTransform;

        [SerializeField] private Camera m_UICamera;

        [Header("Score")] [Space(20)] public TextMeshProUGUI textScore;
        public ScoreBar ScoreBar;
        public InfiniteProgressBar InfiniteProgressBar;
        public InfiniteBar InfiniteBar;


        [Header("Combo")] [Space(20)] public ComboEffectText ComboEffectText;
        public UIComboHit UIComboHit;


        [Header("Popup")] [Space(20)] public PopupPause PopupPause;
        public PopupContinue PopupContinue;

        [Header("Prop")] [Space(20)] public UIEquipBox UIEquipBox;
        [Header("Prop")] [Space(20)] [SerializeField] private UIPropCountDown UIPropCountDownPrefab;
        [SerializeField] private Transform UIPropCountDownParent;
        public ButtonBase UIFireBall;
        private Dictionary<BasePropEntity, UIPropCountDown> PropCountDowns = new Dictionary<BasePropEntity, UIPropCountDown>();

        /// <summary>
        /// Falls back to the main camera when none is assigned and keeps that camera after the
        /// first call.
        /// </summary>
        public Camera UICamera
        {
            get
            {
                if (m_UICamera == null)
                {
                    m_UICamera = Camera.main;
                }

                return m_UICamera;
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a prop already tracked must be extended
        /// through StackPropCountDown instead.
        /// </summary>
        public void AddPropCountDown(BasePropEntity prop, float duration)
        {
            var uiPropCountDown = GameRoot.Pool.Spawn(UIPropCountDownPrefab.gameObject, UIPropCountDownParent)
                .GetComponent<UIPropCountDown>();
            PropCountDowns.Add(prop, uiPropCountDown);
            uiPropCountDown.SetPropSprite(prop.PropSprite);
            uiPropCountDown.SetTimer(duration);
        }

        /// <summary>
        /// This overload does not track the widget; the caller holds the returned countdown and is
        /// responsible for despawning it.
        /// </summary>
        public UIPropCountDown AddPropCountDown(PropEnum propEnum, float duration)
        {
            var uiPropCountDown = GameRoot.Pool.Spawn(UIPropCountDownPrefab.gameObject, UIPropCountDownParent)
                .GetComponent<UIPropCountDown>();
            uiPropCountDown.SetPropSprite(GameRoot.Prop.GetPropSprite(propEnum));
            uiPropCountDown.SetTimer(duration);
            return uiPropCountDown;
        }

        /// <summary>
        /// Does nothing for a prop with no tracked countdown.
        /// </summary>
        public void StackPropCountDown(BasePropEntity prop, float duration)
        {
            if (PropCountDowns.TryGetValue(prop, out var uiPropCountDown))
            {
                uiPropCountDown.AddTimer(duration);
            }
        }

        public void RemovePropCountDown(BasePropEntity prop)
        {
            if (PropCountDowns.TryGetValue(prop, out var uiPropCountDown))
            {
                // The widget goes back to the pool and its entry is dropped, so the same prop can
                // be added again; untracked props are ignored.
                GameRoot.Pool.Despawn(uiPropCountDown.gameObject);
                PropCountDowns.Remove(prop);
            }
        }
        public IEnumerator<float> AllClear()
        {
            // The coroutine ends only once the combo text's all-clear sequence has finished.
            yield return Timing.WaitUntilDone(ComboEffectText.AllClear());
        }

        public void LuckyBonus()
        {
            ComboEffectText.Lucky();
            // The lucky effect also restarts the brick-destroy combo count.
            GameRoot.Combo.ResetCombo(ComboType.DestroyBrick);
        }

        private void Start()
        {
            UICanvasRectTransform = UICanvas.transform as RectTransform;

            PopupPause.UIReset();
            PopupContinue.UIReset();
            ComboEffectText.UIReset();

            if (GameManager.Mode == GameMode.InfiniteMode)
            {
                InfiniteBar.Show();
                InfiniteProgressBar.Show();
                ScoreBar.Hide();
            }
            else
            {
                ScoreBar.Show();
                InfiniteBar.Hide();
                InfiniteProgressBar.Hide();
            }
        }

        public void Click_Pause()
        {
            GameRoot.Audio.PlayEffect(SoundList.sound_common_btn_in);
            PopupPause.Open();
        }

        /// <summary>
        /// ScoreBar receives the new total at once, while the label counts up to it.
        /// </summary>
        public void AddScore(int score, int deltaScore)
        {
            ScoreBar.UpdateScore(score);
            Timing.RunCoroutine(ScoreAnimCo(deltaScore));
        }

        private IEnumerator<float> ScoreAnimCo(int num)
        {
            bool isScoreAnim = true;

            // The label counts from LevelScore minus num up to LevelScore. For example, LevelScore
            // 1200 and num 200 counts 1000 → 1200 over 0.5 s with OutCubic easing.
            int score = LevelComponent.LevelScore;
            int bScore = score - num;

            DOTween.To(() => bScore, x => score = x, score, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                isScoreAnim = false;
            });

            // Each call ends with its own tween; a newer call, started later, writes after it each frame.
            while (isScoreAnim)
            {
                textScore.text = AppUtility.ChangeThousandsSeparator(score);
                // In MEC, yielding negative infinity resumes the coroutine on the next frame.
                yield return float.NegativeInfinity;
            }

            // This final write shows the exact end value after the tween completes.
            textScore.text = AppUtility.ChangeThousandsSeparator(score);
        }

        private void Update()
        {
            // Escape closes the pause popup when it is open; otherwise it opens it along with the
            // click sound.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                if (PopupPause.IsOn)
                    PopupPause.Close();
                else
                    Click_Pause();
            }
        }
    }
}
