/*
 * Pooled parameter bag for one floating text item: what it shows, where, against which camera and
 * canvas, and whom to call when it ends.
 */
using System;
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Fight
{
    public class UIBaseTextData : BaseReference<UIBaseTextData>
    {
        public string Text;
        public float OffsetY;
        public Vector3 Position;
        public Transform TargetTransform;
        public Camera Camera;
        public Canvas Canvas;
        public Action<UIBaseTextItem, Transform> EventOnEnd;

        /// <summary>
        /// Drops the target, camera, canvas and callback references so a pooled instance holds none
        /// of them between uses.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            Text = null;
            OffsetY = 0;
            TargetTransform = null;
            Camera = null;
            Canvas = null;
            EventOnEnd = null;
        }
    }
}
