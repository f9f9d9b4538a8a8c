/*
 * Runs one pooled brick through its show, hit and hide cycle. OnShow reads the BrickData passed
 * in, resets hit points, attaches the damage callbacks for its type, picks the sprite and layer,
 * spawns a pooled health label and registers the brick with GameRoot.Brick, and OnHide undoes
 * these steps. Ball hits enter through OnLogicHit, which builds a pooled damage record and passes
 * it to TakeDamage. TakeDamage fires the callbacks, lowers hit points, counts score and combos,
 * and on a kill may drop an item before the brick releases itself. Metal bricks ignore ball hits
 * and get no callbacks or health label.
 */
using System;
using System.Collections.Generic;
using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Common.Config;
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Brick.Entity;
using App.Scripts.Custom.Manager.Combo;
using App.Scripts.Custom.Manager.Fight;
using App.Scripts.Custom.Manager.Game;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Player;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Utility;
using DG.Tweening;
using GameFramework;
using MEC;
using ResolutionMagic;
using TMPro;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Brick
{
    /// <summary>
    /// Signature of the static OnBrickHide event, raised with the brick that is being hidden.
    /// </summary>
    public delegate void OnBrickHide(BaseBrickEntity brick);

    public class BaseBrickEntity : BaseEntity
    {
        /// <summary>
        /// Current hit points, reset to Data.MaxHp on each show and kept at zero or above by
        /// TakeDamage.
        /// </summary>
        public int Hp;

        /// <summary>
        /// Per-show settings supplied as userData and released at the end of OnHide, so they are
        /// valid only between OnShow and OnHide.
        /// </summary>
        public BrickData Data;


        /// <summary>
        /// Full and squashed sizes that OnViewHit tweens the brick sprite between when the brick is
        /// hit.
        /// </summary>
        private static readonly Vector3 OriginScale = new Vector3(1f, 1f, 1f);
        private static readonly Vector3 ShrinkScale = new Vector3(0.85f, 0.85f, 1f);
        private const float ScaleX = 1;
        private const float ScaleXShrink = 0.85f;
        private const float ScaleY = 1;
        private const float ScaleYShrink = 0.85f;

        /// <summary>
        /// On a kill, DropRate is the chance of any drop and PropRate splits it, so 0.12 × 0.5
        /// gives a 6% equip drop and a 6% prop drop.
        /// </summary>
        private const float DropRate = 0.12f;
        private const float PropRate = 0.5f;

        private SpriteRenderer BrickSprite;
        private Collider2D Collider2D;
        private Transform BrickSpriteTransform;

        /// <summary>
        /// Pooled health label and its cached parts. They are set only for non-metal bricks,
        /// spawned in ShowBrickHealth and despawned in HideBrickHealth.
        /// </summary>
        private GameObject UIBrickHealth;
        private TextMeshProUGUI TextHealth;
        private Transform TextHealthTransform;
        private Transform UIBrickHealthTransform;


        /// <summary>
        /// One-slot overlap buffer for CoSleepToBall, created on first use and then reused. One
        /// slot is enough because the code only checks whether the overlap count is above zero.
        /// </summary>
        private Collider2D[] collider2Ds;

        /// <summary>
        /// Damage callbacks attached for this show by UpdateBrickAbility. Each one is ticked every
        /// frame and called on every TakeDamage, then released in OnHide.
        /// </summary>
        private readonly List<OnTakeDamage> OnTakeDamages = new List<OnTakeDamage>();

        /// <summary>
        /// Movement tween built from Data.BrickAnim. It is kept so it can be killed before a new
        /// one starts or when the brick hides.
        /// </summary>
        private Tween tween;


        /// <summary>
        /// Raised from OnHide before the brick is removed from GameRoot.Brick.
        /// </summary>
        public static event OnBrickHide OnBrickHide;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // Components are looked up once here and reused across every show of the pooled
            // entity.
            BrickSprite = CachedTransform.FindByPath<SpriteRenderer>("Brick");
            Collider2D = GetComponent<Collider2D>();
            BrickSpriteTransform = BrickSprite.transform;
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            Data = (BrickData) userData;
            // TakeDamage checks IsDead to stop a second kill, so the flag must be cleared for each
            // new show.
            Data.IsDead = false;
            Hp = Data.MaxHp;

            UpdateBrickAbility();

            if (Data.BrickType != BrickType.Metal)
            {
                // Non-metal bricks use the Brick layer, a shape sprite tinted by hit points and a
                // health label.
                gameObject.Layer(Constant.Layer.Brick);
                var sprite = GameRoot.Brick.GetShapeSprite(Data.BrickShape);

                BrickSprite.sprite = sprite;
                BrickSprite.drawMode = SpriteDrawMode.Simple;
                BrickSpriteTransform.localScale = Vector3.one;

                UpdateBrickColor();
                ShowBrickHealth();
                UpdateBrickHealthPosition();
            }
            else
            {
                // Metal bricks use the Obstacle layer and a tiled sprite whose size the switch
                // below picks per shape. Tiled mode repeats the texture to fill that size.
                gameObject.Layer(Constant.Layer.Obstacle);
                BrickSprite.sprite = GameRoot.Brick.GetMetalSprite();
                BrickSprite.drawMode = SpriteDrawMode.Tiled;
                BrickSpriteTransform.localScale = Vector3.one;
                var size = Vector2.one;
                // Any shape not listed keeps the default size of one by one.
                switch (Data.BrickShape)
                {
                    case BrickShape.Rect:
                        size = new Vector2(1.25f, 1);
                        break;
                    case BrickShape.Square:
                    case BrickShape.Circle:
                    case BrickShape.Diamond:
                    case BrickShape.Hexagon:
                        size = Vector2.one;
                        break;
                    case BrickShape.Triangle1:
                    case BrickShape.Triangle2:
                    case BrickShape.Triangle3:
                    case BrickShape.Triangle4:
                        size = new Vector2(0.65f, 1);
                        break;
                    case BrickShape.Fan1:
                    case BrickShape.Fan2:
                    case BrickShape.Fan3:
                    case BrickShape.Fan4:
                        size = new Vector2(3, 2);
                        break;
                }

                BrickSprite.size = size;
                BrickSprite.color = Color.white;
            }


            AddAnim();

            // Registers the brick with GameRoot.Brick, and OnHide removes it again.
            GameRoot.Brick.AddBrick(this);

            // A brick that tweens in grows from zero to full size over 0.2 s. It stays a trigger
            // until no ball overlaps it (see CoSleepToBall).
            if (Data.UseTweenShow)
            {
                GameRoot.Audio.PlayEffect(SoundList.sound_play_common_sfx_ballcollect);

                Scale = Vector3.zero;
                CachedTransform.DOScale(1, 0.2f).SetEase(Ease.OutCubic);
                CoSleepToBall().RunCoroutine();
            }
        }

        /// <summary>
        /// Spawns the label under the UI parent, starts it at MaxHp and subscribes to resolution
        /// changes so the label is moved again. HideBrickHealth must run to unsubscribe, otherwise
        /// the event keeps calling into this pooled brick.
        /// </summary>
        private void ShowBrickHealth()
        {
            UIBrickHealth = GameRoot.Pool.Spawn(PoolId.UIBrickHealth,
                MonoSingleton<UIManager>.Instance.UIBrickHealthParent, 0f);
            UIBrickHealthTransform = UIBrickHealth.transform;
            TextHealth = UIBrickHealth.GetComponentInChildren<TextMeshProUGUI>();
            TextHealthTransform = TextHealth.transform;
            TextHealth.text = Data.MaxHp.ToString();

            ResolutionManager.OnResolutionUpdate += UpdateBrickHealthPosition;
        }

        private void HideBrickHealth()
        {
            GameRoot.Pool.Despawn(UIBrickHealth);
            ResolutionManager.OnResolutionUpdate -= UpdateBrickHealthPosition;
        }

        /// <summary>
        /// Keeps a newly shown brick as a trigger while any collider on the BallShift layer
        /// overlaps it, checking once per frame, then makes it solid again. While it is a trigger,
        /// a ball already inside it gets no collision response from it.
        /// </summary>
        private IEnumerator<float> CoSleepToBall()
        {
            collider2Ds ??= new Collider2D[1];

            Collider2D.isTrigger = true;

            var contactFilter = new ContactFilter2D {useTriggers = true};
            contactFilter.SetLayerMask(Constant.Layer.BallShift);

            while (Collider2D.OverlapCollider(contactFilter, collider2Ds) > 0)
            {
                yield return Timing.WaitForOneFrame;
            }

            Collider2D.isTrigger = false;
        }

        /// <summary>
        /// Kills any earlier tween first so two animations never drive the same transform.
        /// </summary>
        private void AddAnim()
        {
            if (Data.IsAnim)
            {
                tween?.Kill();
                tween = Data.BrickAnim.Assemble(CachedTransform);
            }
        }

        private void RemoveAnim()
        {
            if (Data.IsAnim)
            {
                tween?.Kill();
                tween = null;
            }
        }

        /// <summary>
        /// Turns the brick's world position into the label's local position. It takes the screen
        /// point, shifts it so the screen centre is the origin, then scales it by standard width
        /// over current width. For example, (900, 500) on a 1080 by 1920 screen becomes (360,
        /// -460), and with a standard width of 720 it scales by 2/3 to (240, about -307).
        /// </summary>
        private void UpdateBrickHealthPosition()
        {
            Vector2 pos2d = MonoSingleton<UIManager>.Instance.UICamera.WorldToScreenPoint(Position);
            var cur = Constant.Screen.CurrentScreen;
            pos2d -= cur / 2;
            pos2d *= Constant.Screen.StandardScreen.x / cur.x;
            UIBrickHealthTransform.localPosition = pos2d;
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            // Callbacks get a tick every frame, whether or not the brick is hit.
            if (OnTakeDamages.Count > 0)
            {
                OnTakeDamages.ForEach(callback => { callback.OnUpdate(this); });
            }

            // Only animated non-metal bricks move, so only their labels need moving each frame.
            // Other labels keep the position set in OnShow or by the resolution event.
            if (!Data.IsAnim || Data.BrickType == BrickType.Metal) return;

            UpdateBrickHealthPosition();
        }

        /// <summary>
        /// Matches the brick type to one pooled damage callback and passes Data.ExtraData to its
        /// OnAddCallback. Metal and any unlisted type get no callback.
        /// </summary>
        private void UpdateBrickAbility()
        {
            switch (Data.BrickType)
            {
                case BrickType.Dynamite:
                {
                    AddOnTakeDamage(ACallback.Acquire<DynamiteOnTakeDamage>(), Data.ExtraData);
                    break;
                }
                case BrickType.Laser:
                {
                    AddOnTakeDamage(ACallback.Acquire<LaserOnTakeDamage>(), Data.ExtraData);
                    break;
                }
                case BrickType.Lightning:
                {
                    AddOnTakeDamage(ACallback.Acquire<LightningOnTakeDamage>(), Data.ExtraData);
                    break;
                }
                case BrickType.Bullet:
                {
                    AddOnTakeDamage(ACallback.Acquire<BulletOnTakeDamage>(), Data.ExtraData);
                    break;
                }
                case BrickType.BallGen:
                {
                    AddOnTakeDamage(ACallback.Acquire<BallGenOnTakeDamage>(), Data.ExtraData);
                    break;
                }
                case BrickType.Metal:
                    break;
            }
        }

        /// <summary>
        /// Tweens the tint over 0.5 s to the color GameRoot.Brick gives for the current Hp, so it
        /// should run after Hp changes.
        /// </summary>
        private void UpdateBrickColor()
        {
            BrickSprite.DOColor(GameRoot.Brick.GetBrickSprite2(Hp), 0.5f);
        }

        /// <summary>
        /// 小球碰撞的时候调用
        /// </summary>
        public void OnLogicHit(BaseBallEntity ball)
        {
            // Metal takes no damage, shows no critical effect and adds no hit combo.
            if (Data.BrickType == BrickType.Metal)
            {
                return;
            }

            int value;
            // A critical hit doubles the ball's damage before rounding, so Damage 2.4 gives 5
            // instead of 2. It also fires the critical callbacks and spawns the critical effect.
            if (ball.IsCritical)
            {
                value = Mathf.RoundToInt(ball.Damage * 2);

                // The damage record is pooled and TakeDamage releases it, so it must not be
                // touched after this call.
                var takeDamageData = BaseReference<OnTakeDamageData>.Acquire();
                takeDamageData.Damage = value;
                TakeDamage(takeDamageData, ball);

                ACallbacks.OnBallCritical(this, ball);
                GameRoot.Pool.Spawn(PoolId.FxCritical, ball.Position, 1f);
            }
            else
            {
                value = Mathf.RoundToInt(ball.Damage);
                var takeDamageData = BaseReference<OnTakeDamageData>.Acquire();
                takeDamageData.Damage = value;
                TakeDamage(takeDamageData, ball);
            }

            // Every non-metal hit adds a Hit combo, including the hit that destroys the brick.
            GameRoot.Combo.AddCombo(ComboType.Hit).RunCoroutine();
        }

        /// <summary>
        /// Callbacks see every hit, even on a brick already dead, and the record is released before
        /// any hit-point logic, so the damage is copied out first. A live brick then loses hit
        /// points (clamped at zero), scores the full damage in LevelMode and updates its tint,
        /// label and floating number. On reaching zero it is marked dead once, adds a DestroyBrick
        /// combo, may drop an item and releases itself.
        /// </summary>
        public void TakeDamage(OnTakeDamageData data, BaseBallEntity ball = null)
        {
            var damage = data.Damage;

            if (OnTakeDamages.Count > 0)
            {
                OnTakeDamages.ForEach(callback => { callback.Call(this, ball, data); });
            }

            data.Release();

            if (Data.IsDead || Hp <= 0) return;

            OnViewHit();

            Hp -= damage;
            // A brick with Hp 3 hit for 10 drops to 0, yet the full 10 is still added to the score
            // below.
            Hp = Hp <= 0 ? 0 : Hp;

            switch (GameManager.Mode)
            {
                case GameMode.LevelMode:
                {
                    MonoSingleton<GameManager>.Instance.AddScore(damage);
                    break;
                }
                case GameMode.InfiniteMode:
                    break;
            }

            UpdateBrickColor();
            TextHealth.text = Hp.ToString();

            MonoSingleton<TextManager>.Instance.ShowDamageText(damage, CachedTransform);

            if (!Data.IsDead && Hp <= 0)
            {
                // IsDead is set before the callbacks and the release below, so any TakeDamage that
                // reaches this brick from here on returns at the guard above.
                Data.IsDead = true;
                Hp = 0;

                ACallbacks.OnBrickDestroyed(this, ball);
                GameRoot.Pool.Spawn(PoolId.FxBlockBoom, Position, 0.5f);
                GameRoot.Combo.AddCombo(ComboType.DestroyBrick).RunCoroutine();

                // No item roll happens when GameRoot.Brick reports one brick or fewer. This brick
                // leaves that registry only in OnHide.
                if (GameRoot.Brick.CountBrick() > 1)
                {
                    // 产生道具
                    var random = GameFramework.Utility.Random.GetRandomDouble();

                    if (random < DropRate)
                    {
                        if (GameFramework.Utility.Random.GetRandomDouble() < PropRate)
                        {
                            GameRoot.Equip.ShowRandomEquip(Position);
                        }
                        else
                        {
                            GameRoot.Prop.ShowRandomProp(Position);
                        }
                    }
                }

                // Release is the last step, after every read of Data and Position in this method.
                Release(ball);
            }
        }

        /// <summary>
        /// Squashes the health label to 0.8 and the sprite to 0.85, then eases both back over 0.2 s
        /// each. DOKill comes first so quick repeated hits restart the tweens instead of stacking
        /// them, and the label also snaps back to full size first.
        /// </summary>
        private void OnViewHit()
        {
            // 这里需要进行触发一个受击的流程
            TextHealthTransform.DOKill();
            TextHealthTransform.LocalScale(1f);
            TextHealthTransform.DOScale(0.8f, 0.2f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                TextHealthTransform.DOScale(1f, 0.2f).SetEase(Ease.OutCubic);
            });

            BrickSpriteTransform.DOKill();
            BrickSpriteTransform.DOScale(ShrinkScale, 0.2f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                BrickSpriteTransform.DOScale(OriginScale, 0.2f).SetEase(Ease.OutCirc);
            });

            GameRoot.Pool.Spawn(PoolId.FxBlockHit, Position, 0.5f);
        }

        /// <summary>
        /// Raises the hide event, unregisters the brick and stops its animation. For non-metal
        /// bricks it also drops the callbacks and label, which metal bricks never had, and calls
        /// CheckAllClear while play is running.
        /// </summary>
        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            OnBrickHide?.Invoke(this);
            GameRoot.Brick.RemoveBrick(this);
            RemoveAnim();

            if (Data.BrickType != BrickType.Metal)
            {
                ClearOnTakeDamage();
                HideBrickHealth();

                if (MonoSingleton<PlayManager>.Instance.IsPlaying)
                {
                    GameRoot.Brick.CheckAllClear();
                }
            }

            // Data is released last because every step above reads it.
            Data.Release();
        }

        /// <summary>
        /// Lets the callback set itself up for this brick with the extra byte before it joins the
        /// list.
        /// </summary>
        private void AddOnTakeDamage(OnTakeDamage onTakeDamage, byte extraData)
        {
            onTakeDamage.OnAddCallback(this, extraData);
            OnTakeDamages.Add(onTakeDamage);
        }

        /// <summary>
        /// Walks backwards because each removal shrinks the list.
        /// </summary>
        private void ClearOnTakeDamage()
        {
            for (int i = OnTakeDamages.Count - 1; i >= 0; i--)
            {
                RemoveOnTakeDamage(OnTakeDamages[i]);
            }
        }

        /// <summary>
        /// Returns the callback to its pool after removing it, so it must not be used again.
        /// </summary>
        private void RemoveOnTakeDamage(OnTakeDamage onTakeDamage)
        {
            OnTakeDamages.Remove(onTakeDamage);
            onTakeDamage.Release();
        }
    }
}
