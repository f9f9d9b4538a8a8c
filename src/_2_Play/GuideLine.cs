/*
 * Renders a two-segment prediction line for a ball. InlineRenderer runs from the ball's position
 * to the first board or border hit, and OutlineRenderer runs from that point along the bounce
 * direction for LineLength units. Callers set StartPosition, InDirection and Radius, then call
 * DrawDynamic each step for a moving ball or DrawStatic for a frozen one; both scroll the shared
 * material's texture over time. DrawStatic fixes the current segments in local space and
 * DrawDynamic restores world space, with hasDrawStatic tracking which mode the renderers are in.
 */
using App.Scripts.Custom.Manager.Board;
using App.Scripts.Custom.Utility;
using UnityEngine;

namespace App.Scripts.Custom._2_Play
{
    public class GuideLine : MonoBehaviour
    {
        public Material lineMat;

        public LineRenderer InlineRenderer;
        public LineRenderer OutlineRenderer;
        /// <summary>
        /// Maximum raycast length when looking for the first hit.
        /// </summary>
        public float distance = 10;

        public float Radius;

        public Vector2 StartPosition;
        public Vector2 InDirection;

        public float m_LineLength;

        /// <summary>
        /// 线段长度
        /// </summary>
        public float LineLength
        {
            get
            {
                // Zero means unset, so the current board's Accuracy is used; OnDisable resets it
                // to zero so a pooled line returns to the board value.
                if (m_LineLength != 0f)
                {
                    return m_LineLength;
                }

                return BoardComponent.CurBoard.Accuracy;
            }
            set
            {
                m_LineLength = value;
            }
        }

        /// <summary>
        /// Single-slot buffer for the non-allocating raycast, so only one hit is read.
        /// </summary>
        private RaycastHit2D[] raycastHit2Ds = new RaycastHit2D[1];

        private static readonly int MainTex = Shader.PropertyToID("_MainTex");

        private void Awake()
        {
            // Both renderers draw exactly one segment of two points.
            InlineRenderer.positionCount = 2;
            OutlineRenderer.positionCount = 2;
        }

        private void OnDisable()
        {
            m_LineLength = 0f;
        }

        public void GuidelineOn()
        {
        }

        public void GuidelineOff()
        {
            // Collapsing every point to the origin hides the line, so a pooled instance shows no
            // old segment when reused.
            InlineRenderer.SetPosition(0, Vector3.zero);
            InlineRenderer.SetPosition(1, Vector3.zero);
            OutlineRenderer.SetPosition(0, Vector3.zero);
            OutlineRenderer.SetPosition(1, Vector3.zero);
        }

        private bool hasDrawStatic;

        public void DrawDynamic()
        {
            if (hasDrawStatic)
            {
                hasDrawStatic = false;

                InlineRenderer.useWorldSpace = true;
                OutlineRenderer.useWorldSpace = true;
            }

            // Scrolls the texture with time so the pattern appears to move along the line; for
            // example, at Time.time 3 the offset is -6.
            var rateSpeed = -2f;
            var scroll_amount = Time.time * rateSpeed;
            lineMat.SetTextureOffset(MainTex, new Vector2(scroll_amount, 0));

            // The ray starts at StartPosition and tests only the board and border layers. When
            // nothing is hit within distance, the previous positions stay as drawn.
            if (Physics2D.RaycastNonAlloc(StartPosition, InDirection, raycastHit2Ds, distance, Constant.Layer.BoardShift | Constant.Layer.BorderShift) > 0)
            {
                var hit2D = raycastHit2Ds[0];
                var hitPoint = hit2D.point;
                var layer = hit2D.collider.gameObject.layer;

                //Board 反射
                if (layer.IsBoard())
                {
                    var boardEntity = hit2D.collider.GetComponentInParent<BaseBoardEntity>();
                    // Shifts the hit point along x, away from the hit and toward the start side,
                    // by tan of the fall angle times Radius. A 45 degree fall has tangent 1, so
                    // the shift equals Radius; a straight fall shifts by 0.
                    var offset = Mathf.Tan(Vector2.Angle(-InDirection, Vector2.up) * Mathf.Deg2Rad) * Radius;

                    if (StartPosition.x < hitPoint.x)
                    {
                        hitPoint.x -= offset;
                    }
                    else
                    {
                        hitPoint.x += offset;
                    }

                    // Puts the point one radius above the board's top edge.
                    hitPoint.y = boardEntity.TopY + Radius;
                    // The board decides the bounce from the contact x; its result is applied to
                    // Vector2.up to get the outgoing vector.
                    var inDir = boardEntity.CalculateReflectDirection(hitPoint.x) * Vector2.up;

                    InlineRenderer.SetPosition(0, StartPosition);
                    InlineRenderer.SetPosition(1, hitPoint);

                    var end = hitPoint + inDir.normalized.ToVector2() * LineLength;

                    OutlineRenderer.SetPosition(0, hitPoint);
                    OutlineRenderer.SetPosition(1, end);
                }
                else if (layer.IsBorder())
                {
                    // Mirrors the incoming vector about the hit normal; for example, moving (1,-1)
                    // into a wall whose normal is (-1,0) gives (-1,-1).
                    var dir = Vector2.Reflect(hitPoint - StartPosition, hit2D.normal);

                    InlineRenderer.SetPosition(0, StartPosition);
                    InlineRenderer.SetPosition(1, hitPoint);

                    var end = hitPoint + dir.normalized * LineLength;

                    OutlineRenderer.SetPosition(0, hitPoint);
                    OutlineRenderer.SetPosition(1, end);
                }
            }
        }

        public void DrawStatic()
        {
            var rateSpeed = -2f;
            var scroll_amount = Time.time * rateSpeed;
            lineMat.SetTextureOffset(MainTex, new Vector2(scroll_amount, 0));

            // The texture keeps scrolling on every call, but the points are converted only once
            // per frozen period.
            if (hasDrawStatic) return;

            hasDrawStatic = true;

            var inlineTransform = InlineRenderer.transform;
            var outlineTransform = OutlineRenderer.transform;

            // World points are converted into each renderer's local space before world space is
            // switched off, so the line stays where it was while following its transform.
            var pos1 = inlineTransform.InverseTransformPoint(InlineRenderer.GetPosition(0));
            var pos2 = inlineTransform.InverseTransformPoint(InlineRenderer.GetPosition(1));
            var pos3 = outlineTransform.InverseTransformPoint(OutlineRenderer.GetPosition(1));

            InlineRenderer.useWorldSpace = false;
            OutlineRenderer.useWorldSpace = false;

            InlineRenderer.SetPosition(0, pos1);
            InlineRenderer.SetPosition(1, pos2);

            OutlineRenderer.SetPosition(0, pos2);
            OutlineRenderer.SetPosition(1, pos3);
        }
    }
}
