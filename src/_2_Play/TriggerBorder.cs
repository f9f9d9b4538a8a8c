/*
 * While a ball overlaps this border trigger, pushes it back along one axis. Depending on
 * BorderType, its position is set to the border's coordinate plus or minus 1.05 times the ball
 * radius.
 */
using App.Scripts.Custom.Utility;
using App.Scripts.Custom.Manager.Ball;
using UnityEngine;

namespace App.Scripts.Custom._2_Play
{
    public class TriggerBorder : MonoBehaviour
    {
        [SerializeField]
        private BorderType BorderType;

        private Transform CachedTransform;
        private Vector2 Position => CachedTransform.position;

        /// <summary>
        /// Places the ball 5% past touching distance; for example, a left border at x -5 with
        /// radius 0.2 puts the ball at x -4.79.
        /// </summary>
        private const float OffsetRate = 1.05f;
        
        private void Awake()
        {
            CachedTransform = transform;
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.gameObject.layer.IsBall())
            {
                var ball = other.GetComponent<BaseBallEntity>();
                // Any BorderType value without a case leaves the ball untouched.
                switch (BorderType)
                {
                    case BorderType.Left:
                        ball.CachedTransform.SetPositionX(Position.x + ball.Radius * OffsetRate);
                        break;
                    case BorderType.Right:
                        ball.CachedTransform.SetPositionX(Position.x - ball.Radius * OffsetRate);
                        break;
                    case BorderType.Top:
                        ball.CachedTransform.SetPositionY(Position.y - ball.Radius * OffsetRate);
                        break;
                }
            }
        }
    }
}
