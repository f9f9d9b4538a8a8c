/*
 * Holds the serialized level data and turns per-brick animation entries into DOTween tweens. A
 * LevelConfig lists bricks and animation sets; GetBrickAnim finds a brick's set by index, and
 * BrickAnim.Assemble combines the looping tweens of its AnimConf entries into one tween, run back
 * to back or all at once.
 */
using App.Scripts.Custom.Manager.Data;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.Linq;
using DG.Tweening;
using GameFramework;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Level
{
    [Serializable]
    public struct LevelConfig
    {
        public int LevelNumber;
        public BrickConfig[] BrickConfigs;
        public BrickAnim[] BrickAnims;
        
        public BrickAnim GetBrickAnim(int index)
        {
            // Returns the first set with this index, or a default BrickAnim when none matches.
            return BrickAnims.FirstOrDefault(anim => anim.Index == index);
        }
    }

    [Serializable]
    public struct BrickAnim
    {
        public int Index;
        public LoopType LoopType;
        public bool IsSequence; //指定是同时还是依次执行动画
        public AnimConf[] AnimConfs;

        /// <summary>
        /// With several entries, the tweens go into one linear sequence that loops forever with
        /// this set's LoopType; a single entry is returned as built, with its own loop settings; an
        /// empty array throws.
        /// </summary>
        public Tween Assemble(Transform transform)
        {
            int animCount = AnimConfs.Length;
            
            if (animCount > 1)
            {
                Sequence sequence = DOTween.Sequence();
                if (IsSequence)
                {
                    for (int i = 0; i < animCount; i++)
                    {
                        Tween tween = AnimConfs[i].AssembleAnim(transform);
                        sequence.Append(tween);
                    }
                }
                else
                {
                    for (int i = 0; i < animCount; i++)
                    {
                        Tween tween = AnimConfs[i].AssembleAnim(transform);
                        // Inserting every tween at time 0 makes them all play together.
                        sequence.Insert(0, tween);
                    }
                }

                // The project's LoopType is cast to DOTween's, so their numeric values must line
                // up.
                sequence.SetEase(Ease.Linear).SetLoops(-1, (DG.Tweening.LoopType)LoopType);
                return sequence;
            }

            if (animCount == 1)
            {
                return AnimConfs[0].AssembleAnim(transform);
            }

            throw new GameFrameworkException("AnimConf Error");
        }
    }

    [Serializable]
    public struct AnimConf
    {
        public AnimType AnimType;
        public LoopType LoopType;
        public float Duration;
        public bool IsRelative;
        public Vector3 Vector3;

        /// <summary>
        /// Builds one linear tween on the transform that repeats forever, with Vector3 as the
        /// target or, when IsRelative is set, as an offset.
        /// </summary>
        public Tween AssembleAnim(Transform transform)
        {
            Tween tween = null;
            switch (AnimType)
            {
                case AnimType.Move:
                    tween = transform.DOMove(Vector3, Duration);
                    break;
                case AnimType.LocalMove:
                    // LocalMove adds Vector3 to the current position: to the world position for a
                    // RectTransform, to the local position otherwise.
                    if (transform is RectTransform)
                    {
                        Vector3 position = transform.position + Vector3;
                        tween = transform.DOMove(position, Duration);
                    }
                    else
                    {
                        Vector3 pos = transform.localPosition + Vector3;
                        tween = transform.DOLocalMove(pos, Duration);
                    }
                    break;
                case AnimType.Rotate:
                    tween = transform.DORotate(Vector3, Duration);
                    break;
                case AnimType.LocalRotate:
                    tween = transform.DOLocalRotate(Vector3, Duration);
                    break;
                case AnimType.Scale:
                    tween = transform.DOScale(Vector3, Duration);
                    break;
            }

            tween.SetEase(Ease.Linear).SetLoops(-1, (DG.Tweening.LoopType)LoopType).SetRelative(this.IsRelative);

            return tween;
        }
    }

    public delegate void OnLevelFinished();
}
