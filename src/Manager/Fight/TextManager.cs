/*
 * Spawns floating damage and combo texts from the pool and keeps them stacked above their target.
 * Each spawn builds a pooled UIBaseTextData, shows the item and records it in a per-target list.
 * LateUpdate then eases each item's OffsetY toward a height set by its place in that list, and the
 * item's end callback removes it again. The canvas transform and the main camera are cached in
 * Start and OnEnable and copied into every text data.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Combo;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Spawn;
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Fight
{
    public class TextManager : MonoSingleton<TextManager>
    {
        public float offsetUnits = 45f;
        public float damping = 15f;

        public Canvas canvas;
        public Transform CanvasTransform;
        public Camera theCamera;
        public bool overlapping;

        /// <summary>
        /// Keyed by target transform. A list is created on its target's first spawn and is never
        /// removed, only emptied as its items end.
        /// </summary>
        private Dictionary<Transform, List<UIBaseTextItem>> InstantDamageList =
            new Dictionary<Transform, List<UIBaseTextItem>>();

        void Start()
        {
            CanvasTransform = canvas.transform;
        }

        void OnEnable()
        {

            theCamera = Camera.main;

        }

        #region Spawn Functions

        public void ShowDamageText(int value, Transform target)
        {
            var textData = AcquireData(value, target);

            // Damage texts are parented to the shared canvas, while combo texts are parented to
            // the target itself.
            var textItem = GameRoot.Pool.ShowUIItem(PoolId.UIDamageText, CanvasTransform, textData);

            if (!InstantDamageList.ContainsKey(target))
            {
                InstantDamageList.Add(target, new List<UIBaseTextItem>());
            }

            InstantDamageList[target].Add(textItem);
        }

        UIBaseTextData AcquireData(int value, Transform target)
        {
            var textData = UIBaseTextData.Acquire();
            textData.Position = target.position;
            textData.TargetTransform = target;
            textData.Text = value.ToString();
            // Starting offset; LateUpdate then moves it toward the item's stacked height.
            textData.OffsetY = 50f;
            textData.Camera = theCamera;
            // The item calls this when it finishes, so it leaves the per-target list.
            textData.EventOnEnd = RemoveInstantDamage;
            textData.Canvas = canvas;
            return textData;
        }

        public void ShowComboText(PoolId poolId, int score, bool isLevelMode, Transform target)
        {
            if (target == null) { return; }
            var textData = AcquireData(score, target);

            var textItem = GameRoot.Pool.ShowUIItem(poolId, target, textData);

            // Only UIComboScore items receive the score as a counter. Other pooled combo items
            // show just the text data.
            if (textItem is UIComboScore comboScore)
            {
                if (isLevelMode)
                    comboScore.SetLevelModeCount(score);
                else
                    comboScore.SetInfiniteModeCount(score);
            }

            if (!InstantDamageList.ContainsKey(target))
            {
                InstantDamageList.Add(target, new List<UIBaseTextItem>());
            }

            InstantDamageList[target].Add(textItem);
        }

        #endregion

        void LateUpdate()
        {
            // When overlapping is set, stacking stops and items keep their current offsets.
            if (overlapping || InstantDamageList == null) { return; }

            var deltaTime = Time.deltaTime;
            foreach (var spawnInfo in InstantDamageList)
            {
                // The first item in a list, the oldest, gets the largest target. With three items
                // and offsetUnits 45 the targets are 135, 90 and 45, so older texts are pushed
                // higher. Each frame moves a fraction deltaTime × damping of the remaining gap,
                // which is 0.25 at 60 fps with damping 15.
                var count = spawnInfo.Value.Count;
                foreach (var textItem in spawnInfo.Value)
                {
                    textItem.OffsetY = Mathf.Lerp(textItem.OffsetY, count * offsetUnits, deltaTime * damping);
                    count--;
                }
            }
        }

        void RemoveInstantDamage(UIBaseTextItem uiBaseTextItem, Transform _transform)
        {
            uiBaseTextItem.EventOnEnd -= RemoveInstantDamage;
            // A reference test, unlike Unity's null check, also passes for a destroyed target, so
            // the text leaves that target's list too.
            if (_transform is not null && InstantDamageList.ContainsKey(_transform))
            {
                InstantDamageList[_transform].Remove(uiBaseTextItem);
            }
        }
    }
}
