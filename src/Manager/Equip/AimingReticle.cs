/*
 * A single reticle object registers itself as the singleton instance and calls Hide when it wakes.
 * While it is dragged, it follows the mouse by converting the pointer's screen position into world
 * space.
 */
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Equip
{
    public class AimingReticle : MonoSingleton<AimingReticle>
    {
        private  SpriteRenderer AimingSpriteRenderer;
        public Transform CachedTransform;
        private Camera Camera;
        private void Awake()
        {
            m_Instance = this;
            Camera = Camera.main;
            CachedTransform = transform;
            AimingSpriteRenderer = transform.FindByPath<SpriteRenderer>("AimingSpriteRenderer");
            this.Hide();
        }
        private void OnMouseDrag()
        {
            var mousePos = Camera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
            // The converted point carries the camera's depth in z. Zeroing it keeps the reticle on
            // the z = 0 plane.
            mousePos.z = 0;
            CachedTransform.position = mousePos;
        }
    }
}
