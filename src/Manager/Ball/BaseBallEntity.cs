/*
 * Runs a pooled ball entity. On show it acquires stats for damage, size, critical chance and a
 * speed factor, mixes them with the global stats, and sets the launch velocity that fixes
 * BaseVelocity, which UpdateVelocity and ChangeVelocityDir later scale against. Collisions are
 * sorted by layer or tag into brick hits, release through an InTrigger object, and border bounces.
 * OnHit breaks near-flat loops by forcing a new angle after repeated flat hits. The sleep
 * coroutines and penetration toggles flip flags on the shared BallData, which the hit logic reads,
 * waiting for overlaps to clear first. Hide tears down callbacks, modifiers and the size
 * subscription.
 */
using System;
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Common.Notification;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Manager.Statistic;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Utility;
using DG.Tweening;
using GameFramework.Entity;
using MEC;
using UniRx;
using UnityEngine;
using LayerUtil = App.Scripts.Custom.Utility.LayerUtil;

namespace App.Scripts.Custom.Manager.Ball
{
    /// <summary>
    /// Signature of the static OnBallHide event, raised with the ball being hidden.
    /// </summary>
    public delegate void OnBallHide(BaseBallEntity ball);

    public class BaseBallEntity : BaseEntity
    {
        /// <summary>
        /// Per-ball stats. Damage, Size and Critical each add the global stat of the same kind on
        /// top, while Velocity is only a multiplier of BaseVelocity.
        /// </summary>
        public Stat Stat_Damage;
        public Stat Stat_Size;
        public Stat Stat_Velocity;
        public Stat Stat_Critical;
        /// <summary>
        /// Subscription that watches Size; it is disposed in OnHide and created again in every
        /// OnShow.
        /// </summary>
        private IDisposable disposable;
        /// <summary>
        /// Current collider radius, equal to BaseRadius scaled by Size.
        /// </summary>
        public float Radius;
        public Rigidbody2D Rigidbody2D;
        public CircleCollider2D CircleCollider2D;
        public SpriteRenderer BallSpriteRenderer;
        public TrailRenderer TrailRenderer;
        /// <summary>
        /// Collider radius and trail width read from the components in OnInit. ChangeSize scales
        /// from these values, so they must stay unscaled.
        /// </summary>
        private float BaseRadius;
        private float BaseTrailWidthMultiplier;
        /// <summary>
        /// Launch speed fixed in OnShow. It is the floor for ChangeVelocityDir and the base that
        /// the velocity stat multiplies.
        /// </summary>
        private float BaseVelocity;
        /// <summary>
        /// Velocity modifiers in push order, so RemoveVelocity undoes the latest AddVelocity; it
        /// holds at most three entries.
        /// </summary>
        private Stack<StatModifier> Stack = new Stack<StatModifier>();
        /// <summary>
        /// Static, so subscribers hear about every ball of every type as it is hidden.
        /// </summary>
        public static event OnBallHide OnBallHide;
        /// <summary>
        /// Per-ball callbacks that OnHide unregisters and then empties.
        /// </summary>
        public readonly List<OnBallHitBrick> OnBallHitBricks = new List<OnBallHitBrick>();
        public readonly List<OnBallMove> OnBallMoves = new List<OnBallMove>();
        public readonly List<OnBallHitBoard> OnBallHitBoards = new List<OnBallHitBoard>();
        /// <summary>
        /// Counts consecutive hits made while travelling within OffsetDegree of horizontal or
        /// vertical; any steeper hit resets the count.
        /// </summary>
        private int horizontalHitCount;
        private int verticalHitCount;
        private const int DirChangeHitCount = 6;
        private const float OffsetDegree = 5f;

        /// <summary>
        /// Ball stat plus global stat, scaled by the data rate: for example, 3 + 2 with a rate of
        /// 1.5 gives 7.5.
        /// </summary>
        public float Damage => (Stat_Damage.Value + GameRoot.Stat.Damage) * Data.DamageRate;
        private float Size => Stat_Size.Value + GameRoot.Stat.Size;
        private float Velocity => Stat_Velocity.Value;
        private float Critical => Stat_Critical.Value + GameRoot.Stat.Critical;
        /// <summary>
        /// Rolls anew on every read, because it tests a random double in [0,1) against Critical;
        /// Critical 0.15 gives a 15% chance.
        /// </summary>
        public bool IsCritical => GameFramework.Utility.Random.GetRandomDouble() < Critical;

        /// <summary>
        /// Damage, size and critical start from the equip values for this ball id; velocity starts
        /// at 1 with a max of 1.3.
        /// </summary>
        private void InitStat()
        {
            var ballId = Data.EntityBall.Id;
            Stat_Damage = Stat.Acquire(GameRoot.Stat.GetBallStat(ballId, EquipStat.Damage));
            Stat_Size = Stat.Acquire(GameRoot.Stat.GetBallStat(ballId, EquipStat.Size));
            Stat_Critical = Stat.Acquire(GameRoot.Stat.GetBallStat(ballId, EquipStat.Critical));
            Stat_Velocity = Stat.Acquire(1f).SetMax(1.3f);
        }

        /// <summary>
        /// Rescales the trail width, collider and sprite from the base values. The sprite tweens
        /// over 0.1 s, while the collider changes at once.
        /// </summary>
        private void ChangeSize()
        {
            TrailRenderer.widthMultiplier = BaseTrailWidthMultiplier * Size;
            Radius = BaseRadius * Size;
            CircleCollider2D.radius = Radius;
            BallSpriteRenderer.transform.DOScale(Size, 0.1f);
        }

        /// <summary>
        /// A zero velocity has no direction to normalize, so straight up is used. The speed becomes
        /// BaseVelocity times the velocity stat, for example 10 × 1.2 = 12, and is mirrored into
        /// Data.Speed.
        /// </summary>
        public void UpdateVelocity()
        {
            if (Rigidbody2D.velocity == Vector2.zero)
            {
                Rigidbody2D.velocity = Vector2.up;
            }

            var velocity = Rigidbody2D.velocity.normalized * (BaseVelocity * Velocity);
            Rigidbody2D.velocity = velocity;
            Data.Speed = velocity.magnitude;
        }

        /// <summary>
        /// Adds a +0.1 flat speed modifier, up to three of them, so the factor goes from 1 to at
        /// most 1.3, the max set in InitStat; with BaseVelocity 10 the speed ends at 13.
        /// </summary>
        public void AddVelocity()
        {
            if (Stack.Count >= 3) return;
            var mod = StatModifier.Acquire(0.1f, StatModType.Flat, this);
            Stack.Push(mod);
            Stat_Velocity.AddModifier(mod);
            UpdateVelocity();
        }

        /// <summary>
        /// Pops the latest modifier; does nothing when none are stacked.
        /// </summary>
        public void RemoveVelocity()
        {
            if (Stack.Count > 0)
            {
                var mod = Stack.Pop();
                Stat_Velocity.RemoveModifier(mod);
                UpdateVelocity();
            }
        }

        /// <summary>
        /// Keeps the current speed but never lets it drop below BaseVelocity, so a slowed ball
        /// regains launch speed when redirected. Data.Direction is kept in step with the new
        /// heading.
        /// </summary>
        public void ChangeVelocityDir(Vector2 dir)
        {
            var normalized = dir.normalized;
            var magnitude = Rigidbody2D.velocity.magnitude;
            if (magnitude < BaseVelocity) magnitude = BaseVelocity;
            Rigidbody2D.velocity = magnitude * normalized;
            Data.Direction = normalized;
        }

        /// <summary>
        /// Drops every modifier so a pooled ball comes back without buffs. Stack is cleared along
        /// with them, otherwise RemoveVelocity would pop modifiers that are no longer attached.
        /// </summary>
        private void ClearAllStats()
        {
            Stat_Damage.ClearAllModifiers();
            Stat_Size.ClearAllModifiers();
            Stat_Critical.ClearAllModifiers();
            Stat_Velocity.ClearAllModifiers();
            Stack.Clear();
        }

        /// <summary>
        /// Returns the stat objects acquired in InitStat. It runs at the start of each OnShow,
        /// before InitStat, and once more on destroy.
        /// </summary>
        private void UnInitStat()
        {
            Stat_Damage.Release();
            Stat_Size.Release();
            Stat_Critical.Release();
            Stat_Velocity.Release();
        }

        public BallData Data { get; private set; }


        /// <summary>
        /// Runs once per pooled instance: it caches components and base sizes before any scaling,
        /// then acquires stats.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            Data = (BallData)userData;
            Rigidbody2D = GetComponent<Rigidbody2D>();
            CircleCollider2D = GetComponent<CircleCollider2D>();
            BallSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
            BallSpriteRenderer.sortingOrder = 100;
            TrailRenderer = GetComponent<TrailRenderer>();
            // Read here, before ChangeSize ever touches the collider, so later scaling starts from
            // the component's own values.
            BaseRadius = CircleCollider2D.radius;
            BaseTrailWidthMultiplier = TrailRenderer.widthMultiplier;
            InitStat();
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            Data = (BallData)userData;
            // A pooled ball may come back as another skin or after an upgrade, so its stats are read anew.
            UnInitStat();
            InitStat();
            // Registers with the ball manager; OnHide undoes this with RemoveBall.
            GameRoot.Ball.AddBall(this);
            ChangeSize();
            // A reused ball must start solid; if it overlaps another ball, the switch to solid
            // waits until it is clear.
            DisablePenetration();
            TrailRenderer.Clear();
            // Launch velocity comes from the data, and its magnitude becomes BaseVelocity, so
            // Direction × Speed sets the reference speed for the velocity stat.
            Rigidbody2D.velocity = Data.Direction * Data.Speed;
            BaseVelocity = Rigidbody2D.velocity.magnitude;

            // Polls Size each frame while shown and reruns ChangeSize on any change, including
            // changes to the global size stat.
            disposable = this.ObserveEveryValueChanged(_ => Size)
                .Subscribe(f => { ChangeSize(); })
                .AddTo(this);

            // Announces the ball only after size, penetration and velocity are set.
            ACallbacks.OnNewBall(this);
        }

        private void FixedUpdate()
        {
            // Raises the move event on each physics step.
            ACallbacks.OnBallMove(this);
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            var go = collision.gameObject;
            // Only the first contact's normal feeds the bounce logic.
            var normal = collision.contacts[0].normal;
            OnHit2D(go, normal);
        }

        private void OnHit2D(GameObject go, Vector2 normal)
        {
            // While the ball is sleepy to bricks, brick and obstacle hits are ignored. Otherwise
            // bounce handling, the brick's hit logic and the hit callbacks run in that order.
            if (LayerUtil.IsBrick(go.layer) || LayerUtil.IsObstacle(go.layer))
            {
                if (Data.IsSleepyToBrick) return;
                OnHit(normal);
                var brickEntity = go.GetComponent<BaseBrickEntity>();
                brickEntity.OnLogicHit(this);
                ACallbacks.OnBallHitBrick(brickEntity, this);
            }
            else if (go.CompareTag("InTrigger"))
            {
                // Leaving through the InTrigger object returns the entity via Release, after which
                // the manager's clear check runs.
                Release(null);
                GameRoot.Ball.CheckBallClear();
            }
            else if (LayerUtil.IsBorder(go.layer))
            {
                OnHit(normal);
                // In normal mode physics bounces the ball. A kinematic penetrating ball is steered
                // by reflecting its stored direction: (0.6, 0.8) off the normal (0, -1) becomes
                // (0.6, -0.8).
                if (!Data.IsPenetration) return;
                ChangeVelocityDir(Vector2.Reflect(Data.Direction, normal));
            }
        }

        /// <summary>
        /// Stores the travel direction, counts near-flat hits, then plays the hit sound and effect
        /// and raises the bounce event.
        /// </summary>
        private void OnHit(Vector2 normal)
        {
            var velocity = Rigidbody2D.velocity.normalized;
            Data.Direction = velocity;
            var randomDouble = (float)GameFramework.Utility.Random.GetRandomDouble();
            // asin of |y| is the angle above horizontal: velocity (0.999, 0.04) gives about 2.3°,
            // within 5°, so the hit counts. On the sixth such hit in a row, the ball is sent along
            // (±1, r) with r in [-1, 1), up to 45° off horizontal, with the side chosen by the
            // sign of the normal's x.
            if (Mathf.Asin(Mathf.Abs(velocity.y)) * Mathf.Rad2Deg <= OffsetDegree)
            {
                horizontalHitCount++;
                if (horizontalHitCount >= DirChangeHitCount)
                {
                    horizontalHitCount = 0;
                    if (normal.x > 0)
                    {
                        ChangeVelocityDir(new Vector2(1, randomDouble * 2 - 1));
                    }
                    else
                    {
                        ChangeVelocityDir(new Vector2(-1, randomDouble * 2 - 1));
                    }
                }
            }
            else
            {
                horizontalHitCount = 0;
            }

            // The same check against vertical; both axes share one random value per hit.
            if (Mathf.Asin(Mathf.Abs(velocity.x)) * Mathf.Rad2Deg <= OffsetDegree)
            {
                verticalHitCount++;
                if (verticalHitCount >= DirChangeHitCount)
                {
                    verticalHitCount = 0;
                    if (normal.y > 0)
                    {
                        ChangeVelocityDir(new Vector2(randomDouble * 2 - 1, 1));
                    }
                    else
                    {
                        ChangeVelocityDir(new Vector2(randomDouble * 2 - 1, -1));
                    }
                }
            }
            else
            {
                verticalHitCount = 0;
            }

            ACallbacks.OnBallBounce(this);
            GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_ball);
            GameRoot.Pool.Spawn(PoolId.BallHit, Position, 0.5f);
        }

        /// <summary>
        /// Undoes OnShow. It raises the hide event, releases the data, unregisters and clears the
        /// callbacks, drops modifiers and the size subscription, then leaves the ball manager.
        /// </summary>
        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            OnBallHide?.Invoke(this);
            Data.Release();
            // Each per-ball callback is unregistered before the lists are emptied, so none keeps
            // firing for the pooled ball.
            OnBallHitBricks.ForEach(call => ACallbacks.RemoveCallback(this, call));
            OnBallMoves.ForEach(call => ACallbacks.RemoveCallback(this, call));
            OnBallHitBoards.ForEach(call => ACallbacks.RemoveCallback(this, call));

            OnBallHitBricks.Clear();
            OnBallMoves.Clear();
            OnBallHitBoards.Clear();

            ClearAllStats();
            // OnShow builds a new subscription, so the old one is disposed on every hide.
            disposable.Dispose();
            disposable = null;
            GameRoot.Ball.RemoveBall(this);
        }

        /// <summary>
        /// Stats are released only here and at the start of each OnShow, not on hide.
        /// </summary>
        private void OnDestroy()
        {
            UnInitStat();
        }

        /// <summary>
        /// Makes the ball ignore the board until it has left every collider in the board layer
        /// mask, plus 0.2 s.
        /// </summary>
        public void SleepToBoard()
        {
            CoSleepToBoard().RunCoroutine();
        }

        /// <summary>
        /// A size of 1 is enough, because the overlap checks only need to know whether anything
        /// overlaps.
        /// </summary>
        private readonly Collider2D[] collider2Ds = new Collider2D[1];
        private readonly Collider2D[] colliding2Ds = new Collider2D[1];

        private IEnumerator<float> CoSleepToBoard()
        {
            Data.IsSleepyToBoard = true;
            var contactFilter2D = new ContactFilter2D
            {
                useTriggers = true
            };
            contactFilter2D.SetLayerMask(Constant.Layer.BoardShift);
            while (CircleCollider2D.OverlapCollider(contactFilter2D, collider2Ds) > 0) yield return float.NegativeInfinity;
            yield return Timing.WaitForSeconds(0.2f);
            Data.IsSleepyToBoard = false;
        }

        /// <summary>
        /// Works like SleepToBoard but for the brick layer mask, with a 0.1 s tail; OnHit2D ignores
        /// brick and obstacle hits in the meantime.
        /// </summary>
        public void SleepToBrick()
        {
            CoSleepToBrick().RunCoroutine();
        }

        private IEnumerator<float> CoSleepToBrick()
        {
            Data.IsSleepyToBrick = true;
            var contactFilter2D = new ContactFilter2D
            {
                useTriggers = true
            };
            contactFilter2D.SetLayerMask(Constant.Layer.BrickShift);
            while (CircleCollider2D.OverlapCollider(contactFilter2D, collider2Ds) > 0) yield return float.NegativeInfinity;
            yield return Timing.WaitForSeconds(0.1f);
            Data.IsSleepyToBrick = false;
        }

        /// <summary>
        /// Penetration makes the body kinematic. If the ball overlaps another ball right now, the
        /// switch waits until it is clear.
        /// </summary>
        public void EnablePenetration()
        {
            if (IsColliding())
            {
                CheckingColliding(true).RunCoroutine();
                return;
            }

            PenetrationOn();
        }

        /// <summary>
        /// True if the collider overlaps anything in the ball layer mask.
        /// </summary>
        private bool IsColliding()
        {
            var contactFilter2D = new ContactFilter2D();
            contactFilter2D.SetLayerMask(Constant.Layer.BallShift);
            return CircleCollider2D.OverlapCollider(contactFilter2D, colliding2Ds) > 0;
        }

        private void PenetrationOn()
        {
            Data.IsPenetration = true;
            Rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        }

        /// <summary>
        /// Polls every frame until no overlap remains, then applies the requested state.
        /// </summary>
        private IEnumerator<float> CheckingColliding(bool isOn)
        {
            while (IsColliding()) yield return float.NegativeInfinity;
            if (isOn)
                PenetrationOn();
            else
                PenetrationOff();
        }

        public void DisablePenetration()
        {
            if (IsColliding())
            {
                CheckingColliding(false).RunCoroutine();
                return;
            }

            PenetrationOff();
        }

        /// <summary>
        /// Returns the body to dynamic so physics bounces the ball again.
        /// </summary>
        private void PenetrationOff()
        {
            Rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            Data.IsPenetration = false;
        }
    }
}
