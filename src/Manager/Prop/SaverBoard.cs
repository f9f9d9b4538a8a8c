/*
 * Singleton barrier that fades in when turned on. On contact with a ball it starts fading out and
 * raises OnSaverBoardHit with whether equipment created it. Trigger contacts also reflect the ball
 * upward and reset its damage; collision contacts raise the event only. isHiding marks a fade-out
 * in progress so that On can cancel it.
 */
using App.Scripts.Custom.Common.Data;
using App.Scripts.Custom.Manager.Ball;
using App.Scripts.Custom.Manager.Pool;
using App.Scripts.Custom.Utility;
using App.Scripts.Utility;
using DG.Tweening;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop {
    public class SaverBoard : MonoSingleton<SaverBoard> {
        public event OnSaverBoardHit OnSaverBoardHit;
        
        private SpriteRenderer SaverBoardSpriteRenderer;
        
        public float Time = 2f;
        
        private Animator Animator;
        
        public bool IsMadeByEquip;

        private bool isHiding;

        private void Awake() {
            m_Instance = this;
            SaverBoardSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
            Animator = GetComponent<Animator>();
            Animator.enabled = false;
            this.Hide();
        }
        
        private void OnTriggerEnter2D(Collider2D other) {
            if (other.gameObject.layer.IsBall()) {
                var ball = other.GetComponent<BaseBallEntity>();
                Off();
                OnSaverBoardHit?.Invoke(IsMadeByEquip);
                GameRoot.Pool.Spawn(PoolId.BallHit, ball.Position, 0.5f);
                GameRoot.Audio.PlayEffect(SoundList.sound_play_sfx_ball);
                // Reflecting about the up normal flips the vertical part, so a direction of (0.6,
                // -0.8) becomes (0.6, 0.8).
                var newDirection = Vector2.Reflect(ball.Data.Direction, Vector2.up);
                ball.ChangeVelocityDir(newDirection);
                ball.Data.ResetDamage();
            }
        }
        
        private void OnCollisionEnter2D(Collision2D other) {
            if (other.gameObject.layer.IsBall()) {
                Off();
                OnSaverBoardHit?.Invoke(IsMadeByEquip);
            }
        }
        
        public void On(bool isMadeByEquip) {
            // An inactive board starts fully transparent and fades to opaque over Time seconds.
            // The animator is enabled only when the fade completes.
            if (!gameObject.activeInHierarchy) {
                this.Show();
                IsMadeByEquip = isMadeByEquip;
                var c = SaverBoardSpriteRenderer.color;
                c.a = 0;
                SaverBoardSpriteRenderer.color = c;
                SaverBoardSpriteRenderer.DOFade(1, Time).OnComplete(() => Animator.enabled = true);
            }else if (isHiding) {
                isHiding = false;
                IsMadeByEquip = isMadeByEquip;
                SaverBoardSpriteRenderer.DOKill();
                Animator.enabled = true;
            }
        }
        
        private void Off() {
            // The animator stays off during the fade-out, and the board is hidden only when the
            // fade completes.
            if (gameObject.activeInHierarchy) {
                isHiding = true;
                Animator.enabled = false;
                SaverBoardSpriteRenderer.DOFade(0, Time).OnComplete(() => {
                    isHiding = false;
                    this.Hide();
                });
            }
        }
    }
}
