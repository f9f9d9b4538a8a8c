using App.Scripts.Custom.Callbacks;
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Utility;
using DG.Tweening;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Prop
{
    /// <summary>
    /// Laser on the paddle, shown while its prop is active: every Interval seconds a beam goes
    /// straight up from the paddle and deals 1 damage to each brick in its path. The beam is drawn
    /// with the LineRenderer on this object and shrinks away.
    /// </summary>
    public class LaserBoard : MonoSingleton<LaserBoard>
    {
        public float Interval { get; set; } = 1f;

        public float Length = 20f;

        private LineRenderer LineRenderer;

        private readonly RaycastHit2D[] raycastHit2Ds = new RaycastHit2D[20];

        private float time;

        private Tween beamTween;

        private void Awake()
        {
            m_Instance = this;
            LineRenderer = GetComponent<LineRenderer>();
            LineRenderer.positionCount = 2;
            this.Hide();
        }

        private void OnEnable()
        {
            time = 0;
        }

        private void Update()
        {
            time += Time.deltaTime;
            if (time < Interval) return;
            time -= Interval;
            Fire();
        }

        private void Fire()
        {
            if (BoardComponent.CurBoard == null) return;
            var start = BoardComponent.CurBoard.CachedTransform.position;
            start.y = BoardComponent.CurBoard.TopY;

            var count = Physics2D.RaycastNonAlloc(start, Vector2.up, raycastHit2Ds, Length,
                Constant.Layer.BrickShift);
            for (var i = 0; i < count; i++)
            {
                var brick = raycastHit2Ds[i].collider.GetComponent<BaseBrickEntity>();
                if (brick != null)
                    brick.TakeDamage(OnTakeDamageData.Acquire(1));
            }

            LineRenderer.SetPosition(0, start);
            LineRenderer.SetPosition(1, start + Vector3.up * Length);
            beamTween?.Kill();
            LineRenderer.startWidth = 0.2f;
            LineRenderer.endWidth = 0.2f;
            beamTween = DOTween.To(() => LineRenderer.startWidth, w =>
            {
                LineRenderer.startWidth = w;
                LineRenderer.endWidth = w;
            }, 0f, 0.3f);
        }
    }
}
