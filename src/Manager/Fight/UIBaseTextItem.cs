/*
 * Floating text that tracks a world position on a canvas. OnOpen copies the text, offset, target,
 * canvas, camera and end callback from UIBaseTextData. UpdatePosition maps the world position into
 * the parent rect, through screen space when a camera is set and through the canvas transform
 * otherwise. LateUpdate repeats this only while a target is alive. OnFinished fires the end
 * callback and returns the item to the pool, and OnClose releases the data.
 */
using System;
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace App.Scripts.Custom.Manager.Fight
{
    public abstract class UIBaseTextItem : UIBaseItem
    {
        public TextMeshProUGUI Text;
        private UIBaseTextData Data { get; set; }
        public float OffsetY { get; set; }

        private UnityEngine.Canvas Canvas { get; set; }
        private UnityEngine.Camera Camera { get; set; }
        private UnityEngine.RectTransform rectTransform => transform as UnityEngine.RectTransform;
        public event Action<UIBaseTextItem, Transform> EventOnEnd;
        /// <summary>
        /// The world position last used for placement, taken from the target when one exists or
        /// from the data's Position otherwise.
        /// </summary>
        Vector3 LastPosition;
        Transform Target;

        public override void OnOpen(object userData)
        {
            if (userData is UIBaseTextData data)
            {
                Data = data;
                if (Text != null)
                {
                    Text.text = Data.Text;
                }
    
                OffsetY = Data.OffsetY;
                Target = Data.TargetTransform;
                Canvas = Data.Canvas;
                Camera = Data.Camera;
                // Set, not added, so a reused item calls only this use's handler when it ends.
                EventOnEnd = Data.EventOnEnd;
                
                // Without a target the text is placed once at the given position by
                // UpdatePosition below, and LateUpdate leaves it there.
                if (!Target)
                {
                    LastPosition = Data.Position;
                }
            }
            UpdatePosition();
            base.OnOpen(userData);
        }

        public virtual void LateUpdate()
        {
            if (!Target)
            {
                return;
            }
            UpdatePosition();
        }

        void UpdatePosition()
        {
            // Unity's overloaded comparison treats a destroyed target as null, so LastPosition
            // keeps its previous value.
            if (Target != null)
            {
                LastPosition = Target.position;
            }
            
            var targetPosition = LastPosition;
            if (Camera)
            {
                SetScreenPosition(targetPosition);
            }
            else
            {
                // With no camera, OffsetY is added in canvas-local units after the world point is
                // inverse-transformed by the canvas.
                rectTransform.anchoredPosition3D = Canvas.transform.InverseTransformPoint(targetPosition) + Vector3.up * OffsetY;
            }
            
            // Moving to the last sibling draws the most recently positioned text above its
            // siblings.
            transform.SetAsLastSibling();
        }

        void SetScreenPosition(Vector3 worldPosition)
        {
            // Here OffsetY is added in screen pixels before the point is converted. An overlay
            // canvas must be given a null camera for that conversion.
            var screenPoint = (Vector2) Camera.WorldToScreenPoint(worldPosition);
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenPoint + Vector2.up * OffsetY, Canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : Canvas.worldCamera, out var localPoint);
            rectTransform.anchoredPosition3D = localPoint;
        }

        public void OnFinished()
        {
            // Target is passed as stored, even if its object has since been destroyed.
            EventOnEnd?.Invoke(this, Target);
            Release();
        }

        public override void OnClose()
        {
            Data?.Release();
            Data = null;
        }
    }
}
