/*
 * Defines the callbacks behind merged equipment abilities and a static registry that turns them on
 * and off. GetMergedAbility maps one equip flag, or two flags joined with |, to an Ability built
 * from one of the static functions. Calling that function with true acquires a callback of the
 * matching type, registers it and queues it under the ability. Calling it with false unregisters
 * the oldest callback queued for that ability. Some callbacks attach helpers to a single ball: a
 * steering callback, plus a remover that detaches both on the ball's next contact.
 */
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip.Merged
{
    #region Damage + Accuracy
    /// <summary>
    /// Removal half of a per-ball pair. On the ball's next brick hit, it detaches PreCall and then
    /// itself from that ball and drops its link.
    /// </summary>
    public class TDamage_Accuracy2 : OnBallHitBrick
    {
        public TDamage_Accuracy PreCall;

        public override void Call(Brick.BaseBrickEntity brick, Ball.BaseBallEntity ball)
        {
            base.Call(brick, ball);
            ACallbacks.RemoveCallback(ball, PreCall);
            ACallbacks.RemoveCallback(ball, this);
            PreCall = null;
        }
    }
    #endregion

    #region Size + Accuracy

    /// <summary>
    /// On each ball-brick hit, spawns a muzzle effect and a bullet 0.3 above the current board and
    /// fires the bullet straight up.
    /// </summary>
    public class Size_Accuracy : OnBallHitBrick
    {
        public override void Call(Brick.BaseBrickEntity brick, Ball.BaseBallEntity ball)
        {
            base.Call(brick, ball);
            var position = Board.BoardComponent.CurBoard.CachedTransform.position;
            position.y += 0.3f;
            GameRoot.Pool.Spawn(Pool.PoolId.MachineGunMuzzle, position, 0.5f);
            var bullet = GameRoot.Pool.Spawn(Pool.PoolId.MachineGunBullet, position, 0)
                .GetComponent<Prop.MachineGunBullet>();
            bullet.Direction = Vector2.up;
            bullet.HitId = Pool.PoolId.MachineGunHit;
            bullet.HitRotation = Quaternion.identity;
            bullet.Shoot();
        }
    }

    #endregion

    #region CriticalChance + Accuracy
    /// <summary>
    /// On a critical hit, spawns a missile muzzle effect and a missile 0.3 above the current board.
    /// </summary>
    public class Critical_Accuracy : OnBallCritical
    {
        /// <summary>
        /// Shared by all instances and computed once: -90 degrees about X for the muzzle effect.
        /// </summary>
        private static Quaternion quaternion = Quaternion.Euler(-90, 0, 0);

        public override void Call(Brick.BaseBrickEntity brick, Ball.BaseBallEntity ball)
        {
            base.Call(brick, ball);
            var position = Board.BoardComponent.CurBoard.CachedTransform.position;
            position.y += 0.3f;
            GameRoot.Pool.Spawn(Pool.PoolId.MissileMuzzle, position, quaternion, 1);
            GameRoot.Pool.Spawn(Pool.PoolId.Missile, position, 0);
        }
    }

    #endregion

    #region Width + Accuracy

    /// <summary>
    /// Each time the board launches a ball, attaches a new pair to that ball. TBoardWidth_Accuracy
    /// steers the ball toward the board, and TBoardWidth_Accuracy2 detaches both callbacks when the
    /// ball reaches the board.
    /// </summary>
    public class BoardWidth_Accuracy : OnBoardPopBall
    {
        public override void Call(Ball.BaseBallEntity ball)
        {
            base.Call(ball);
            var callback = ACallback.Acquire<TBoardWidth_Accuracy>();
            var callback2 = ACallback.Acquire<TBoardWidth_Accuracy2>();
            // The link is set before registration so the remover can find the steering callback it
            // must detach.
            callback2.PreCall = callback;
            ACallbacks.AddCallback(ball, callback);
            ACallbacks.AddCallback(ball, callback2);
        }
    }

    public class TBoardWidth_Accuracy2 : OnBallHitBoard
    {
        public TBoardWidth_Accuracy PreCall;

        public override void Call(Board.BaseBoardEntity boardEntity, Ball.BaseBallEntity ball)
        {
            base.Call(boardEntity, ball);
            ACallbacks.RemoveCallback(ball, PreCall);
            ACallbacks.RemoveCallback(ball, this);
            // Dropping the link leaves this instance with no reference to the detached callback.
            PreCall = null;
        }
    }

    public class TBoardWidth_Accuracy : OnBallMove
    {
        /// <summary>
        /// Single-slot buffer for the non-allocating overlap query. Only the first board collider
        /// found is used.
        /// </summary>
        Collider2D[] collider2Ds = new Collider2D[1];
        float range = 2;

        public override void Call(Ball.BaseBallEntity ball)
        {
            base.Call(ball);
            // Steers only when vertical velocity is zero or below, that is, while the ball is
            // falling.
            if (ball.Rigidbody2D.velocity.y > 0) return;
            // Looks for a BoardShift-layer collider within 2 units. If none is found, the heading
            // is left alone.
            if (Physics2D.OverlapCircleNonAlloc(ball.Position, range, collider2Ds, Constant.Layer.BoardShift) <= 0)
                return;

            var dir = collider2Ds[0].transform.position - ball.Position;
            var dirN = dir.normalized;

            // Turns the heading 15% of the way toward the board on each call. Example: heading
            // (0,-1) with the board straight to the right (1,0) gives (0.15,-0.85).
            ball.ChangeVelocityDir(Vector2.Lerp(ball.Rigidbody2D.velocity.normalized, dirN, 0.15f));
        }
    }

    #endregion

    #region Accuracy + Accuracy

    /// <summary>
    /// Equip-style callback. OnEquip shows the aiming reticle and registers a global TAccuracy2,
    /// and OnDequip undoes both. OnDequip removes the instance stored by OnEquip, so it must come
    /// after it.
    /// </summary>
    public class Accuracy2 : AEquipCallback
    {
        TAccuracy2 aEventCallback;

        public override void OnEquip()
        {
            AimingReticle.Instance.Show();
            aEventCallback = ACallback.Acquire<TAccuracy2>();
            ACallbacks.AddCallback(aEventCallback);
        }

        public override void OnDequip()
        {
            AimingReticle.Instance.Hide();
            ACallbacks.RemoveCallback(aEventCallback);
            aEventCallback = null;
        }
    }

    public class TAccuracy2 : OnBoardPopBall
    {
        public override void Call(Ball.BaseBallEntity ball)
        {
            base.Call(ball);
            // Aims each newly launched ball at the reticle's current position. The raw offset is
            // passed, not a normalized direction.
            var dir = AimingReticle.Instance.CachedTransform.position - ball.Position;
            ball.ChangeVelocityDir(dir);
        }
    }

    #endregion

    #region Merged Ability

    public static class MixedEquipAbility
    {
        /// <summary>
        /// FIFO of active event callbacks for each ability, with one entry per add, so adding the
        /// same combination twice stacks two callbacks.
        /// </summary>
        static Dictionary<Ability, Queue<AEventCallback>> AbilityMap = new Dictionary<Ability, Queue<AEventCallback>>();

        /// <summary>
        /// The same structure for equip callbacks, which also need OnEquip and OnDequip.
        /// </summary>
        static Dictionary<Ability, Queue<AEquipCallback>> AbilityEquipMap =
            new Dictionary<Ability, Queue<AEquipCallback>>();

        /// <summary>
        /// A single flag maps to the doubled form of that equip, and two flags combined with | map
        /// to their pair. The OR ignores order, so each pair is listed once. Example: BallSize |
        /// Accuracy gives AbilitySize_Accuracy. Any value not listed, such as three flags, returns
        /// null.
        /// </summary>
        public static Ability GetMergedAbility(EquipEnum equipEnum)
        {
            switch (equipEnum)
            {
                case EquipEnum.BallDamage:
                    return new Ability(AbilityDamage2);
                case EquipEnum.BallDamage | EquipEnum.BallSize:
                    return new Ability(AbilityDamage_Size);
                case EquipEnum.BallDamage | EquipEnum.BallCriticalChance:
                    return new Ability(AbilityDamage_Critical);
                case EquipEnum.BallDamage | EquipEnum.BoardWidth:
                    return new Ability(AbilityDamage_Width);
                case EquipEnum.BallDamage | EquipEnum.Accuracy:
                    return new Ability(AbilityDamage_Accuracy);
                case EquipEnum.BallSize:
                    return new Ability(AbilitySize2);
                case EquipEnum.BallSize | EquipEnum.BallCriticalChance:
                    return new Ability(AbilitySize_Critical);
                case EquipEnum.BallSize | EquipEnum.BoardWidth:
                    return new Ability(AbilitySize_Width);
                case EquipEnum.BallSize | EquipEnum.Accuracy:
                    return new Ability(AbilitySize_Accuracy);
                case EquipEnum.BallCriticalChance:
                    return new Ability(AbilityCritical2);
                case EquipEnum.BallCriticalChance | EquipEnum.BoardWidth:
                    return new Ability(AbilityCritical_Width);
                case EquipEnum.BallCriticalChance | EquipEnum.Accuracy:
                    return new Ability(AbilityCritical_Accuracy);
                case EquipEnum.BoardWidth:
                    return new Ability(AbilityWidth2);
                case EquipEnum.BoardWidth | EquipEnum.Accuracy:
                    return new Ability(AbilityWidth_Accuracy);
                case EquipEnum.Accuracy:
                    return new Ability(AbilityAccuracy2);
                default:
                    return null;
            }
        }

        static void AddAbility(Ability ability, AEventCallback callback)
        {
            // The callback is registered with ACallbacks before it is queued, so it is live as
            // soon as it is added.
            ACallbacks.AddCallback(callback);
            if (AbilityMap.TryGetValue(ability, out var queue))
            {
                queue.Enqueue(callback);
            }
            else
            {
                queue = new Queue<AEventCallback>();
                queue.Enqueue(callback);
                AbilityMap.Add(ability, queue);
            }
        }

        static void AddAbility(Ability ability, AEquipCallback callback)
        {
            // OnEquip runs before registration, so setup is done before the callback is live.
            callback.OnEquip();
            ACallbacks.AddCallback(callback);
            if (AbilityEquipMap.TryGetValue(ability, out var queue))
            {
                queue.Enqueue(callback);
            }
            else
            {
                queue = new Queue<AEquipCallback>();
                queue.Enqueue(callback);
                AbilityEquipMap.Add(ability, queue);
            }
        }

        /// <summary>
        /// Removes the oldest callback for the ability, checking AbilityMap before AbilityEquipMap.
        /// An ability found in neither map does nothing. Dequeue throws on an emptied queue, so
        /// each remove must follow a matching add.
        /// </summary>
        static void RemoveAbility(Ability ability)
        {
            if (AbilityMap.TryGetValue(ability, out var queue))
            {
                ACallbacks.RemoveCallback(queue.Dequeue());
            }
            else if (AbilityEquipMap.TryGetValue(ability, out var equipQueue))
            {
                var callback = equipQueue.Dequeue();
                callback.OnDequip();
                ACallbacks.RemoveCallback(callback);
            }
        }

        #region Ability Functions

        /// <summary>
        /// Each ability function passes Execute its callback type and a newly built Ability of
        /// itself as the map key. Add and remove reach the same queue only if those keys compare
        /// equal.
        /// </summary>
        static void AbilityDamage2(bool isAdd)
        {
            Execute<Damage2>(isAdd, new Ability(AbilityDamage2));
        }

        static void AbilityDamage_Size(bool isAdd)
        {
            Execute<Damage_Size>(isAdd, new Ability(AbilityDamage_Size));
        }

        static void AbilityDamage_Critical(bool isAdd)
        {
            Execute<Damage_Critical>(isAdd, new Ability(AbilityDamage_Critical));
        }

        static void AbilityDamage_Width(bool isAdd)
        {
            Execute<Damage_Width>(isAdd, new Ability(AbilityDamage_Width));
        }

        static void AbilityDamage_Accuracy(bool isAdd)
        {
            Execute<Damage_Accuracy>(isAdd, new Ability(AbilityDamage_Accuracy));
        }

        /// <summary>
        /// On add, acquires a T and files it by kind: event callbacks into AbilityMap, equip
        /// callbacks into AbilityEquipMap. A null result or any other kind adds nothing. On remove,
        /// T plays no part and only the key is used.
        /// </summary>
        static void Execute<T>(bool isAdd, Ability ability) where T : ACallback, new()
        {
            if (isAdd)
            {
                if (ACallback.Acquire<T>() is { } callback)
                {
                    if (callback is AEventCallback e)
                        AddAbility(ability, e);
                    else if (callback is AEquipCallback q)
                        AddAbility(ability, q);
                }
            }
            else
                RemoveAbility(ability);
        }

        static void AbilitySize2(bool isAdd)
        {
            Execute<Size2>(isAdd, new Ability(AbilitySize2));
        }

        static void AbilitySize_Critical(bool isAdd)
        {
            Execute<Size_Critical>(isAdd, new Ability(AbilitySize_Critical));
        }

        static void AbilitySize_Width(bool isAdd)
        {
            Execute<Size_Width>(isAdd, new Ability(AbilitySize_Width));
        }

        static void AbilitySize_Accuracy(bool isAdd)
        {
            Execute<Size_Accuracy>(isAdd, new Ability(AbilitySize_Accuracy));
        }

        static void AbilityCritical2(bool isAdd)
        {
            Execute<Critical2>(isAdd, new Ability(AbilityCritical2));
        }

        static void AbilityCritical_Width(bool isAdd)
        {
            Execute<Critical_Width>(isAdd, new Ability(AbilityCritical_Width));
        }

        static void AbilityCritical_Accuracy(bool isAdd)
        {
            Execute<Critical_Accuracy>(isAdd, new Ability(AbilityCritical_Accuracy));
        }

        static void AbilityWidth2(bool isAdd)
        {
            Execute<Width2>(isAdd, new Ability(AbilityWidth2));
        }

        static void AbilityWidth_Accuracy(bool isAdd)
        {
            Execute<BoardWidth_Accuracy>(isAdd, new Ability(AbilityWidth_Accuracy));
        }

        static void AbilityAccuracy2(bool isAdd)
        {
            // Accuracy2 derives directly from AEquipCallback, the type whose OnEquip and OnDequip
            // this path calls.
            Execute<Accuracy2>(isAdd, new Ability(AbilityAccuracy2));
        }

        #endregion
    }

    #endregion
}
