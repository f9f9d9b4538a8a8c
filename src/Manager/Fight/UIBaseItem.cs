/*
 * Base for pooled UI items that turns Unity callbacks into overridable hooks. Awake runs OnInit,
 * Update passes scaled and unscaled frame time to OnUpdate, and disabling the object runs OnClose.
 * OnOpen calls Show, and Release hands the GameObject back to the pool.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace App.Scripts.Custom.Manager.Fight
{
    public class UIBaseItem : MonoBehaviour
    {
        private void Awake()
        {
            OnInit();
        }

        protected virtual void OnInit()
        {
            
        }

        public virtual void OnRecycle()
        {
            
        }

        public virtual void OnOpen(object userData)
        {
            this.Show();
        }

        protected virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }

        void OnDisable()
        {
            OnClose();
        }

        public virtual void OnClose()
        {
            
        }

        public void Update()
        {
            OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
        }

        public void Release()
        {
            GameRoot.Pool.Despawn(gameObject);
        }
    }
}
